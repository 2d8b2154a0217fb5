/*
 * Wraps one query output item as a row for an output window list. The constructor records the
 * index, description, output item, query item and localization, and picks an icon from the
 * supplied image list based on the output's function. The attribute text is not stored; it is
 * rebuilt from the output item and the query item's mode on every read.
 */
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Windows;
using galrarix.Wpf.Windows.Library;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace galrarix.Wpf.Windows.QueryReport
{
    public class OutputWindowItem
    {
        /// <summary>
        /// Stays null, and icon stays unset, when the default case finds no ItemDetails or an empty
        /// icon key.
        /// </summary>
        public ImageListItem imageItem;
        public int index;
        public OutputItem outputItem;
        public Item queryItem;
        public Localization _localization;
        public OutputWindowItem(int index, string description, Item queryItem, OutputItem outputItem, Localization localization, List<ImageListItem> imageList)
        {
            this.index = index;
            this.description = description;
            this.outputItem = outputItem;
            this.queryItem = queryItem;
            this._localization = localization;

            // Expression, DrillLink and QueryBuilder outputs use fixed image keys; every other
            // function uses the field's own icon key.
            switch (outputItem.function)
            {
                case OutputFunction.Expression:
                    imageItem = ImageList.Find("Expression", imageList);
                    this.icon = imageItem.image;
                    break;

                case OutputFunction.DrillLink:
                    imageItem = ImageList.Find("DrillLink", imageList);
                    this.icon = imageItem.image;
                    break;

                case OutputFunction.QueryBuilder:
                    imageItem = ImageList.Find("QueryBuilder", imageList);
                    this.icon = imageItem.image;
                    break;

                default:
                    // The as-cast yields null for details of any other type, which leaves the row
                    // without an icon.
                    galrarix.Query.Editor.ItemDetails itemDetails = outputItem.details as galrarix.Query.Editor.ItemDetails;
                    if (itemDetails != null)
                    {
                        if (itemDetails.field.iconKey.Length > 0)
                        {
                            imageItem = ImageList.Find(itemDetails.field.iconKey, imageList);
                            this.icon = imageItem.image;
                        }
                    }
                    break;
            }
        }
        public BitmapImage icon { get; set; }
        public string description { get; set; }
        public string attributes
        {
            get
            {
                // Without localization the output item formats itself; otherwise the static
                // formatter receives the wrapped localization object and false.
                if (_localization == null)
                {
                    return outputItem.GetDisplayAttributes(queryItem.mode);
                }
                else
                {
                    return Output.GetDisplayAttributes(outputItem, queryItem.mode, _localization._localization, false);
                }
            }
            // Assigned values are discarded, so the text always reflects the current output item
            // and mode.
            set { }
        }
        public OutputWindowItem tag
        {
            // Returns this same instance, so anything reading tag gets the whole row object.
            get
            {
                return this;
            }
        }
    }
}
