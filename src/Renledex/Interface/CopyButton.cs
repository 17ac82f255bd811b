using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Renledex.Core;
using Renledex.Core.Entity;

namespace Renledex.Interface
{
    public class CopyButton : Button
    {
        public CopyButton() : base()
        {
            // The command parameter is expected to be the DataGrid whose selected rows are copied.
            this.Command = new RelayCommand<DataGrid>(ExecuteCommand, CanExecuteCommand);
        }

        /// <summary>
        /// This method will take an IList collection, and a ID prefix
        /// and it will assign each item in that collection an ID based 
        /// on the provided prefix and its place in the collection.
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="prefix"></param>
        public static void AssignIDs(IList coll, string prefix)
        {
            // IDs are numbered from 1 in collection order. With prefix "P", the third item becomes
            // "P3".
            for (int i = 0; i < coll.Count; i++)
            {
                StaticEntity c = coll[i] as StaticEntity;
                // Notifications are paused while the ID changes, then resumed and cleared, so
                // renumbering raises no change events.
                c.PausePropertyChanged = true;
                c.ID = prefix + (i + 1).ToString();
                c.UnpauseAndClearPropertyChanged();
            }
        }

        /// <summary>
        /// Validation that determines how this UIElement should respond
        /// to the CanExecute method of the ICommandInterface implemented.
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public bool CanExecuteCommand(DataGrid grid)
        {
            // The button is enabled only when at least one row is selected.
            if (grid != null && grid.SelectedItems != null)
            {
                if (grid.SelectedItems.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void ExecuteCommand(DataGrid grid)
        {
            //create a new deep copy of the selected items
            List<object> newItems = new List<object>();
            // The clones are collected before anything is added, so the items source is not
            // changed while the selection is being enumerated.
            foreach (object item in grid.SelectedItems)
            {
                //keep it a deep copy
                newItems.Add(item.DeepClone());
            }
            //add it to the old collections items source
            IList itemsSource = (IList)grid.ItemsSource;
            foreach (object copy in newItems)
            {
                itemsSource.Add(copy);
            }
            //we're going to assume that all items in this group will share the same prefix here
            //first we need to get the prefix from the original object.
            string rtnStr = "";
            // The prefix is the first character of the first item's ID. If that ID is null or
            // empty, the prefix stays empty and IDs become plain numbers.
            StaticEntity se = itemsSource[0] as StaticEntity;
            if (se != null)
            {
                if (!string.IsNullOrEmpty(se.ID))
                {
                    rtnStr = se.ID.First().ToString();
                }
            }
            // The whole items source is renumbered, so the originals may get new IDs along with
            // the copies.
            AssignIDs(itemsSource, rtnStr);
        }
    }
}
