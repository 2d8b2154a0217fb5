/*
 * Provides server-side steps for cube tables. BuildProductTables turns each published query whose
 * product exists and that passes validation into a new table in the product schema, with one field
 * per output column and a fixed pre-process handler. LoadCube makes sure CubeServer.Cubes holds a
 * cube for the requested table code and the current user, running the published query and building
 * the cube only when none is cached. Execute reads three positional arguments and writes the
 * result into the packet status. LoadCube and Execute report failures through the packet status
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using galrarix.Query;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Process;
using galrarix.Schema.Table;
using galrarix.Library;
using galrarix.Server;
using Command = galrarix.Query.Command.Item;
using Item = galrarix.Query.Command.OutputItem;
using Process = galrarix.Query.Process;

namespace galrarix.Cube.Server
{
    public class CubeServerProcesses
    {
        public static void BuildProductTables(Schema.Process.Context context)
        {
            galrarix.Server.Settings.Main settings = context.productItem.core.server.settings;

            galrarix.Server.UserSession.Item userSession;

            context.productItem.core.server.userSession.FindID(context.userSessionID, out userSession);

            Process process = new Process(context.productItem.core);

            galrarix.Query.Publish.List publishList = null;

            string status;

            Schema.Process.Item processServerSideItem;

            // Looks up a server-side process item by a fixed ID; each generated table attaches it,
            // with its parent module, as the pre-process handler.
            context.productItem.processServerSide.FindID(new Guid("5e4627d6-10d9-4ad1-a465-a70ac82972c2"), out processServerSideItem);

            // When the publish list cannot be read, no tables are built and no error is reported.
            if (galrarix.Query.Library.Publish.ListGet(context.productItem.core, out publishList, out status))
            {
                foreach (galrarix.Query.Publish.Item publishItem in publishList.items)
                {
                    // A published query is used only when its product code exists among the core's
                    // products and it validates at the Resolve level.
                    if (context.productItem.core.product.items.Exists(o => o.code == publishItem.queryItem.productCode)
                        && process.Validate(context.userSessionID
                                            , publishItem.queryItem
                                            , galrarix.Query.ValidLevel.Resolve
                                            , galrarix.Query.ValidDetails.None))
                    {
                        Schema.Table.Item table = new Schema.Table.Item();

                        table.behaviour = new Schema.Table.ItemBehaviour();

                        table.category = Schema.Table.Category.Table;

                        table.description = new Description(context.productItem, publishItem.title);

                        table.code = publishItem.code;

                        table.codeDisplay = publishItem.code;

                        table.parent = context.productItem.table;

                        table.visible = true;

                        // Stores the suppress condition as expression text that compares the
                        // filter mode with "Aggregation"; this code only assigns it and never
                        // evaluates it.
                        table.behaviour.suppressCondition = "{?Filter.Mode} != \"Aggregation\" ";

                        // Each table gets a fresh event ID, while all of them share the same
                        // process item.
                        table.processEvents.onTablePreProcess.ID = System.Guid.NewGuid();
                        table.processEvents.onTablePreProcess.module = processServerSideItem.parent;
                        table.processEvents.onTablePreProcess.processItem = processServerSideItem;

                        foreach (Item outputItem in publishItem.queryItem.output.items)
                        {
                            try
                            {
                                // The output's unique code, with every '#' replaced by '_',
                                // becomes the field code; for example, "a#b" becomes "a_b".
                                string fieldCode = galrarix.Query.Library.Output.GetUniqueCode(outputItem, publishItem.queryItem.output, true).Replace('#', '_');

                                // Sum outputs get a new field built from the output's caption,
                                // name and data type. All other outputs reuse the field from their
                                // details, which is changed in place.
                                if (outputItem.function == galrarix.Query.Command.OutputFunction.Sum)
                                {
                                    galrarix.Schema.Field.Item aggItem = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field
                                            , fieldCode
                                            , outputItem.attributes.caption
                                            , outputItem.name
                                            , outputItem.dataType
                                            , galrarix.Schema.Field.SqlDataType.None
                                            , 0);

                                    table.field.Add(aggItem);

                                    table.field.hierarchy.Add(aggItem, table);
                                }
                                else
                                {

                                    // The details must be ItemDetails; any other type yields null
                                    // here, and the next line then throws, stopping the whole
                                    // build.
                                    galrarix.Query.Command.Objects.ItemDetails details = outputItem.details as galrarix.Query.Command.Objects.ItemDetails;

                                    // The reused field is limited to single-value filters and
                                    // renamed to the unique field code before it is added.
                                    details.field.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.SingleValues;
                                    details.field.code = fieldCode;

                                    table.field.Add(details.field);

                                    table.field.hierarchy.Add(details.field, table);
                                }
                            }
                            catch (System.Exception exception)
                            {
                                throw exception;
                            }
                        }

                        // The table is registered in the product's table list and hierarchy only
                        // after all of its fields have been added.
                        context.productItem.table.Add(table);

                        context.productItem.table.hierarchy.Add(new galrarix.Schema.Hierarchy.Node(table));
                    }
                }
            }
        }

        public static void LoadCube(Schema.Process.Context context)
        {
            // Cached cubes are keyed by table code and user ID together, so two users asking for
            // the same table each get their own cube.
            string tableCode = context.queryItem.tableCode;
            bool foundCube = false;

            // When a match exists, the cached cube is left as it is and the query is not run
            // again.
            foreach (CacheInstance cacheInstance in CubeServer.Cubes)
            {
                if (cacheInstance.Name.Equals(tableCode) && cacheInstance.UserID.Equals(context.userSession.user.ID))
                {
                    foundCube = true;

                    break;
                }
            }


            //Check -> Load Missing
            if (!foundCube)
            {
                galrarix.Query.Command.Item queryItem;
                galrarix.Query.Data.Results dataResults;

                galrarix.Query.Publish.Item publishItem;

                string status;

                galrarix.Server.UserSession.Item userSession;

                context.productItem.core.server.userSession.FindID(context.userSessionID, out userSession);

                // If the published query cannot be found, the status is set to false with the
                // lookup message and no cube is built.
                if (!galrarix.Query.Library.Publish.Find(context.productItem.core, "", tableCode, out publishItem, out status))
                {
                    context.packet.status.status = false;
                    context.packet.status.errorMessage = status;

                    return;
                }

                queryItem = publishItem.queryItem;

                galrarix.Query.Process process = new galrarix.Query.Process(context.productItem.core);

                // If execution fails, the query item's own status message is reported and no cube
                // is built.
                if (!process.Execute(userSession.ID, queryItem, true, out dataResults))
                {
                    context.packet.status.status = false;
                    context.packet.status.errorMessage = queryItem.status.message;

                    return;
                }

                Cube cube = new Cube(tableCode);

                // Initialise runs before Load, and both receive the same query and results.
                cube.Initialise(queryItem, dataResults);
                cube.Load(queryItem, dataResults);

                // The cache is searched again before adding. A matching entry that appeared since
                // the first scan gets the new cube; otherwise a new instance is added under the
                // session's user ID.
                foreach (CacheInstance cacheInstance in CubeServer.Cubes)
                {
                    if (cacheInstance.Name.Equals(tableCode) && cacheInstance.UserID.Equals(context.userSession.user.ID))
                    {
                        foundCube = true;
                        cacheInstance.Cube = cube;

                        break;
                    }
                }

                if (!foundCube)
                    CubeServer.Cubes.Add(new CacheInstance(tableCode, cube, userSession.user.ID));
            }
        }

        /// <summary>
        /// The arguments are cast by position to DateTime, string and double. A wrong type or too
        /// few arguments is caught and reported as the exception text. The status ends up false on
        /// both paths; on success the message carries the amount and the date.
        /// </summary>
        public static void Execute(galrarix.Schema.Process.Context context)
        {
            try
            {
                DateTime date = (DateTime)context.packet.data.args[0];
                string region = (string)context.packet.data.args[1];
                double amount = (double)context.packet.data.args[2];

                context.packet.status.status = true;

                context.packet.status.status = false;
                context.packet.status.errorMessage = "Amount:" + amount.ToString() + " Date : " + date.ToString();
            }
            catch (System.Exception exception)
            {
                context.packet.status.status = false;
                context.packet.status.errorMessage = exception.ToString();
            }
        }

    }
}
