/*
 * Duplicates a DataGrid's selected rows: each selected item is deep-cloned and appended to the
 * grid's ItemsSource list. Then every item in that list is renumbered with the first character of
 * the first item's ID plus its 1-based position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Renledex.Core;
using Renledex.Core.Entity;

namespace Renledex.Interface.Compression
{
  public class CopyButton : Button
  {
    public CopyButton()
    {
      Command = new RelayCommand<DataGrid>(ExecuteCommand, CanExecuteCommand);
    }

    public static void AssignIDs(IList coll, string prefix)
    {
      for (int i = 0; i < coll.Count; i++)
      {
        var entity = coll[i] as StaticEntity;

        entity.PausePropertyChanged = true;

        // For example, prefix "A" with three items gives A1, A2, A3.
        entity.ID = prefix + (i + 1);

        entity.UnpauseAndClearPropertyChanged();
      }
    }

    public bool CanExecuteCommand(DataGrid grid)
    {
      return true;
    }

    public void ExecuteCommand(DataGrid grid)
    {
      var items = new List<object>();
      // Clones are collected first so SelectedItems is enumerated before ItemsSource changes.
      foreach (var x in grid.SelectedItems)
      {
        items.Add(x.DeepClone());
      }
      var coll = grid.ItemsSource as IList;

      foreach (var x in items)
      {
        coll.Add(x);
      }

      var prefix = "";
      var sample = coll.Count > 0 ? coll[0] as StaticEntity : null;
      if (sample != null)
      {
        if (!string.IsNullOrEmpty(sample.ID))
        {
          // With no ID on the first item, the prefix stays empty and the IDs are bare numbers.
          prefix = sample.ID.First().ToString();
        }
      }

      AssignIDs(coll, prefix);
    }
  }
}
