using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio.Menu
{
    // New product, save and save as.
    public partial class Process
    {
        /// <summary>Creates a product through the New Product dialog and makes it the studio's product.</summary>
        public bool ProductNew()
        {
            try
            {
                if (_productItem != null && !ProductClose()) return false;
                galrarix.Schema.Product.Item newItem;
                using (var dialog = new Studio.ProductNew(out newItem, false))
                {
                    if (dialog.ShowDialog(_mainWin) != DialogResult.OK) return false;
                }
                _core.product.Add(newItem);
                _productItem = newItem;
                _connDetails = newItem.connection.GetPrimaryConnection(newItem.connectionTemplate);
                SyncObjects();
                _mainWin.Text = "Studio: " + _productItem.code + " / " + _productItem.description.xntext + App.instance.GetTitle();
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>Saves the product to its file; a product without one goes through Save As.</summary>
        public bool ProductSave()
        {
            if (_productItem == null) return false;
            if (_productItem.fileName.Length == 0) return ProductSaveAs(false);
            try
            {
                _productItem.Save(_productItem.fileName);
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves the product to a file the user picks. A copy (saveAsCopy) is written without the
        /// product taking the new file name.
        /// </summary>
        public bool ProductSaveAs(bool saveAsCopy)
        {
            if (_productItem == null) return false;
            try
            {
                _mainWin.saveFileDialog.FileName = _productItem.code;
                if (_mainWin.saveFileDialog.ShowDialog(_mainWin) != DialogResult.OK) return false;
                string fileName = _productItem.fileName;
                _productItem.Save(_mainWin.saveFileDialog.FileName);
                if (saveAsCopy) _productItem.fileName = fileName;
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
