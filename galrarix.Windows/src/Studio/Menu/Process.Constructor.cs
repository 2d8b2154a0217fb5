using System;

namespace galrarix.Windows.Studio.Menu
{
    /// <summary>
    /// Core of the Studio menu process: the hosting StudioMain and the buffers that the import dialogs keep
    /// between uses. Product, core and connection are the studio's own (held by StudioMain).
    /// </summary>
    public partial class Process
    {
        private StudioMain _mainWin;
        private string _tableImportDicBuffer = "";
        private string _tableImportValueLists = "";
        private string _tableImportFieldRemoveLists = "";
        private string _tableImportApiUrlBuffer = "";
        private string _joinImportBuffer = "";
        private string _fieldImportDicBuffer = "";
        private string _fieldImportDicBufferComment = "";

        public Process(StudioMain mainWin)
        {
            _mainWin = mainWin;
        }

        private galrarix.Core _core { get { return _mainWin._core; } }

        private galrarix.Schema.Product.Item _productItem
        {
            get { return _mainWin._productItem; }
            set { _mainWin._productItem = value; }
        }

        private galrarix.Connection.ItemDetails _connDetails
        {
            get { return _mainWin._connDetails; }
            set { _mainWin._connDetails = value; }
        }

        /// <summary>Shows the product now held by the studio in the main tree and the property panel.</summary>
        private void SyncObjects()
        {
            _mainWin.propertySettings.Clear();
            _mainWin._studioMainTree.ProductDisplayNodes();
        }
    }
}
