/*
 * Wraps a process event with its tier and product item so its ToString can serve as the grid
 * label. The label prefers the module code joined with the process-item code. Next it uses the
 * module code alone when the event is active. Otherwise it looks up the event ID among the product
 * item's include-file field nodes and names the file kind by extension.
 */
using System;

namespace galrarix.Windows.Property.Grid {
	public class TypeProcessEventObject {
		public galrarix.Schema.Process.Tier tier;
		public galrarix.Schema.Product.Item productItem;
		public galrarix.Schema.Process.Event processEvent;

		public TypeProcessEventObject() : base() {
		}

		public TypeProcessEventObject( galrarix.Schema.Process.Tier tier ) : base() {
			this.tier = tier;
		}

		public TypeProcessEventObject( galrarix.Schema.Process.Tier tier, galrarix.Schema.Product.Item productItem, galrarix.Schema.Process.Event processEvent ): base() {
			this.tier = tier;
			this.productItem = productItem;
			this.processEvent = processEvent;
		}

		public override string ToString( ) {
			// With no event the label is the literal text Null, which differs from the empty
			// string returned when nothing matches.
			if ( this.processEvent == null ) {
				return "Null";
			}
			if ( processEvent.module != null && processEvent.processItem != null ) {
				return this.processEvent.module.code + "/" + this.processEvent.processItem.code;
			} else if ( processEvent.module != null && processEvent.Active( ) ) {
				return this.processEvent.module.code;
			} else if ( !processEvent.ID.Equals( Guid.Empty ) && this.productItem != null ) {
				foreach ( galrarix.Schema.Hierarchy.Node node in productItem.includeFiles.hierarchy.GetFlatList( ) ) {
					if ( node.category == galrarix.Schema.Hierarchy.Category.Field && node.includeFile.item != null && node.includeFile.item.ID.Equals( processEvent.ID ) ) {
						// Extensions are compared after lower-casing, so FILE.PDF counts as PDF,
						// and the first matching node ends the search.
						if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".xrp" ) ) {
							return "Explorer / " + node.includeFile.item.code;
						} else if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".rdl" ) || node.includeFile.item.fileName.ToLower( ).EndsWith( ".rdl.zip" ) ) {
							return "SSRS RDL / " + node.includeFile.item.code;
						} else if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".doc" ) || node.includeFile.item.fileName.ToLower( ).EndsWith( ".docx" ) ) {
							return "Word / " + node.includeFile.item.code;
						} else if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".xls" ) || node.includeFile.item.fileName.ToLower( ).EndsWith( ".xlsx" ) ) {
							return "Excel / " + node.includeFile.item.code;
						} else if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".ppt" ) || node.includeFile.item.fileName.ToLower( ).EndsWith( ".pptx" ) ) {
							return "PowerPoint / " + node.includeFile.item.code;
						} else if ( node.includeFile.item.fileName.ToLower( ).EndsWith( ".pdf" ) ) {
							return "PDF / " + node.includeFile.item.code;
						} else {
							return "File / " + node.includeFile.item.code;
						}
					}
				}
				// When no node carries the event's ID, the label is empty.
				return "";
			} else {
				return "";
			}
		}

	}
}
