/*
 * Pairs a writeback DisplayItem with the TaskWritebackMapItem that maps task data onto it, so a UI
 * can show both together. Two constructors fill the same two fields. The compile-time type of the
 * second argument decides which one runs, and the object overload takes a value of the wrong type
 * by leaving mapItem null instead of throwing. Nothing is copied: both fields refer to the
 * caller's instances, so edits made through this wrapper show up in the originals.
 */
using System.IO.Compression;
using galrarix.Types.Writeback;

namespace galrarix.Types.Scheduler
{
    /// <summary>
    /// Provies convenience mapping for managing the task mapping to the write-back display item for the scheduler descriptor.  This is a UI level provider for managing
    /// data in the context of presentation with meta data attached to each item.
    /// </summary>
    public class TaskWritebackMappingUI
    {
        /// <summary>
        /// reference to the write-back display item that is the target for the mapping, this provides the context for the mapping and allows us to determine how the task data should be interpreted in the context of the write-back model
        /// </summary>
        public DisplayItem wbItem;

        /// <summary>
        /// reference to the task writeback map item that is responsible for the mapping, this item defines the formating and meta rules for dataType field feed and is used to map the task data to the write-back display item,
        /// </summary>
        public TaskWritebackMapItem mapItem=null;

        /// <summary>
        /// provides the context for the mapping between the write-back display item and the task writeback map item, this constructor is used when the mapping is being created from an existing task writeback map item, the actual instance is presented
        /// </summary>
        /// <param name="wbItem"></param>
        /// <param name="mapItem"></param>
        public TaskWritebackMappingUI(DisplayItem wbItem,TaskWritebackMapItem mapItem)
        {
            // Both references are kept as given, including null, and nothing here checks that the
            // map item belongs to the display item.
            this.wbItem = wbItem;
            this.mapItem = mapItem;
        }

        /// <summary>
        /// provides the context for the mapping between the write-back display item and the task writeback map item, this constructor is used when the mapping is being created from an existing task writeback map item, the actual instance is presented
        /// as an object and cast to the correct type within the constructor.  If they don't match then the class object will be null.
        /// </summary>
        /// <param name="wbItem"></param>
        /// <param name="mapItem"></param>
        public TaskWritebackMappingUI(DisplayItem wbItem, object mapItem)
        {
            this.wbItem = wbItem;
            // The as cast gives null for a null argument or for any object that is not a
            // TaskWritebackMapItem or a subclass of it, so callers must test mapItem for null
            // before they use it; wbItem is stored either way.
            this.mapItem = mapItem as TaskWritebackMapItem;
        }
    }
}
