/*
 * Keeps a pen selector combo box in step with the pen table and tracks the selected pen in shared
 * static state, raising events when that selection changes. Initialize must run once, with the
 * combo box, before the other calls; it fills the list from the database and subscribes to table
 * updates and selection changes. Selection changes flow through HandleSelectedPenChanged, which
 * loads the pen by name, saves its last-selected time and stores it in the static selection. Table
 * updates that create or delete pens add or remove list entries, switching to the UI thread when
 * needed.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.CustomControls;

using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.Services
{
  static class PenSelectorService
  {
    #region private fields
    private const string LoggerCategory = "PenSelector";
    /// <summary>
    /// Set only at the end of Initialize and never cleared; CheckInitialization and the getters
    /// test it.
    /// </summary>
    static bool _initialized = false;
    //store selected pen (local)
    static com.Quabenor.Desktop.Database.Models.PenModel _selectedPenModel = null;
    /// <summary>
    /// The one combo box this service drives; every list and selection change goes through it.
    /// </summary>
    private static PenSelectorComboBox _penSelector;
    #endregion

    #region Events fied & Delegates declaration
    #region SelectedPenChangedEventArgs class definition
    public class SelectedPenChangedEventArgs : EventArgs
    {
      public SelectedPenChangedEventArgs(PenModel penModel)
      {
        PenModel = penModel;
      }

      public com.Quabenor.Desktop.Database.Models.PenModel PenModel { get; private set; }
    }
    #endregion

    public static event System.EventHandler<SelectedPenChangedEventArgs> SelectedPenChanged;
    public static event System.EventHandler PenSelectorServiceInitialized;
    #endregion

    #region Events raising private methods
    private static void DoSelectedPenChanged(PenModel newPenSelected)
    {
      // The delegate is copied to a local so a handler removed between the null check and the call
      // cannot cause a null call; sender is null because the class is static.
      var handler = SelectedPenChanged;
      if (handler != null)
      {
        handler(null, new SelectedPenChangedEventArgs(newPenSelected));
      }
    }

    private static void OnPenSelectorServiceInitialized()
    {
      var handler = PenSelectorServiceInitialized;
      if (handler != null)
      {
        handler(null, new EventArgs());
      }
    }
    #endregion

    #region private methods
    private static void CheckInitialization()
    {
      if (!_initialized)
      {
        throw new NotSupportedException("PenSelectorService has not been initialized");
      }
    }
    #endregion

    #region public methods
    #region Initialization

    public static void Initialize(PenSelectorComboBox penSelector)
    {
      // A second call throws, so the table and combo box handlers are attached only once.
      if (_initialized) { throw new NotSupportedException("PenSelectorService can only be initialized once"); }
      if (penSelector == null) { throw new ArgumentNullException("penSelector"); }
      _penSelector = penSelector;

      // The list is filled before SelectedIndexChanged is subscribed, so the first selection is
      // stored by PopulatePenSelector itself, without an event and without updating the pen's
      // selection time.
      PopulatePenSelector();

      PenTable.CreateInstance().TableAfterUpdate += new com.Quabenor.Desktop.Database.Engine.TableManagers.Core.
        TableAfterUpdateEvent<com.Quabenor.Desktop.Database.Models.PenModel>(penTable_TableAfterUpdate);

      _penSelector.SelectedIndexChanged += new EventHandler(HandleSelectedPenChanged);
      _initialized = true;
      Logger.LogCategory("Service Initialized", LoggerCategory);
      OnPenSelectorServiceInitialized();
    }
    #endregion

    #region smartpen list, pen selection, selected pen connection management
    public static void SelectPen(long penID)
    {
      // An ID with no row returns without changing the selection.
      PenModel pen = PenTable.CreateInstance().GetRow(penID);
      if( pen == null)
      {
        return;
      }
      _penSelector.SelectPen(pen.Name);
   }

    /// <summary>
    /// Repopulate Smartpen list
    /// Reconnect any smartpens that are currently connected
    /// Attempt to select the given smartpen
    /// </summary>
    /// <param name="selectedPenName">the smartpen to select</param>
    public static void Reinitialize(string selectedPenName)
    {
      // Unlike SelectPen, SetPenConnected and SetPenRemoved, this method checks that Initialize
      // has run.
      CheckInitialization();

      _penSelector.Items.Clear();
      PopulatePenSelector();
      // Each name is compared with selectedPenName and checked for a live connection. A connected
      // pen goes through SetPenConnected, which can move the selection away from selectedPenName
      // when the combo box reports no connected pens.
      for (int i = 0; i < _penSelector.Items.Count; i++)
      {
        string s = (string)_penSelector.Items[i];
        if (s == selectedPenName)
        {
          _penSelector.SelectedIndex = _penSelector.Items.IndexOf(s);
        }
        PenModel pm = PenTable.GetPenByName(s);
        if(pm!=null && PenService.GetPenConnected(pm.ID))
        {
          SetPenConnected(s);
        }
      }
    }

    /// <summary>
    /// Sets the smartpen connected.
    /// </summary>
    /// <param name="penName">Name of the smartpen.</param>
    public static void SetPenConnected(string penName)
    {
      // The count is read before marking the pen. For example, with 0 connected, pen A connects
      // and becomes selected; when B then connects the count is 1 and the selection stays on A.
      int previousConnectedPenCount = _penSelector.GetConnectedPenCount();
      _penSelector.SetPenConnected(penName);
      if (previousConnectedPenCount == 0)
      {
        _penSelector.SelectPen(penName);
      }
    }

    /// <summary>
    /// Sets the pen disconnected.
    /// </summary>
    /// <param name="penName">Name of the smartpen.</param>
    public static void SetPenRemoved(string penName)
    {
      _penSelector.SetPenRemoved(penName);
    }

    private static void PopulatePenSelector()
    {
      Logger.LogCategory("Populating smartpen list with smartpens from database", LoggerCategory);

      // An empty table adds nothing and leaves the previous selected model in place.
      var result = PenTable.CreateInstance().ExecuteQuery(new com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries.SingleTableSelectAll());
      if (result.Rows.Count > 0)
      {
        // The list order comes from the selector ordering, which can differ from the
        // selection-time ordering used below.
        var rows = result.GetOrderedResults(new PenTable.OrderPensForPenSelector(null));
        foreach (var row in rows)
        {
            _penSelector.Items.Add(row.Name);
        }

        // With two or more pens, the user's default pen wins if that setting is on and the row
        // still exists. Otherwise the first row of the selection-time ordering is chosen.
        if (result.Rows.Count > 1)
        {
            var selectedPen = String.Empty;
            if (UserSettings.Instance.Smartpen.UseSelectedDefaultPen)
            {
                var defaultPen = PenTable.CreateInstance().GetRow(UserSettings.Instance.Smartpen.DefaultPenID);
                if (defaultPen != null)
                    selectedPen = defaultPen.Name;
            }

            if(!String.IsNullOrEmpty(selectedPen))
                _penSelector.SelectedIndex = _penSelector.Items.IndexOf(selectedPen);
            else
            {
                rows = result.GetOrderedResults(new PenTable.OrderPensBySelectedTime(null));
                var enumerator = rows.GetEnumerator();
                enumerator.MoveNext();

                //there should always be one result, so assume this is it
                _penSelector.SelectedIndex = _penSelector.Items.IndexOf(enumerator.Current.Name);
            }
        }
        else
        {
            // A single pen is simply selected.
            _penSelector.SelectedIndex = 0;
        }

        // The model is loaded back by the displayed name, so the stored model matches what the
        // combo box shows.
        var selectedName = _penSelector.SelectedItem.ToString();
        _selectedPenModel = PenTable.GetPenByName(selectedName);
      }
    }
    #endregion

    #region GetSelected(SmartpenDatabaseID/SmartpenModel)
    /// <summary>
    /// Returns -1 when no pen is selected; the long ID is cast to int.
    /// </summary>
    public static int GetSelectedPenDatabaseID()
    {
      CheckInitialization();
      if (_selectedPenModel == null)
      {
        return (-1);
      }
      else
      {
        return (int)_selectedPenModel.ID;
      }
    }

    /// <summary>
    /// Before initialization this returns null instead of throwing.
    /// </summary>
    public static com.Quabenor.Desktop.Database.Models.PenModel GetSelectedPenModel()
    {
      if (!_initialized)
      {
        return (null);
      }
      CheckInitialization();
      if (_selectedPenModel != null)
      {
        try
        {
          // The row is read again so callers get current data; if the read throws, the cached
          // model is returned.
          return (PenTable.CreateInstance().GetRow(_selectedPenModel.ID));//force reload of Smartpen Model
        }
        catch
        {
        }
      }
      return _selectedPenModel;
    }

    /// <summary>
    /// Indicates whether the selected pen is currently connected.
    /// </summary>
    /// <returns><b>true</b> if the pen is connected; <b>false</b> otherwise.</returns>
    public static bool IsSelectedPenConnected()
    {
      if (_initialized == false)
      {
        return (false);
      }

      // A -1 ID means no selection, so the result is false without asking PenService.
      int dbPenID = GetSelectedPenDatabaseID();
      if (dbPenID < 0)
      {
        return (false);
      }

      if (PenService.GetPenConnected(dbPenID) == false)
      {
        return (false);
      }
      return (true);
    }

    #endregion
    #endregion
    #region event handlers

    /// <summary>
    /// Besides combo box events, RemovePenFromList calls this directly with the combo box and null
    /// event arguments.
    /// </summary>
    private static void HandleSelectedPenChanged(object sender, EventArgs e)
    {
      var selComboBox = sender as ComboBox;
      if (selComboBox==null)
      {
        throw new ArgumentException("PenSelector does not support changes in selection not from a ComboBox", "sender");
      }

      //can't guarantee selected item is string
      //must be set to null if comboBoxPenSelect has no items, so don't check for null in if condition
      if (selComboBox.SelectedItem != null)
      {
        string penName = selComboBox.SelectedItem.ToString();
        PenModel pm = PenTable.GetPenByName(penName);
        PenModel oldSelectedPenModel = _selectedPenModel;
        // A listed name with no table row is removed from the list; the method returns without
        // changing the stored model or raising an event.
        if (pm == null)
        {
          RemovePenFromList(penName);
          return;
        }
        string message = oldSelectedPenModel != null ? 
          string.Format("Smartpen Selection changed to smartpen '{0}'(ID:{1}) from '{2}'(ID:{3}). Registered?:{4}, FW:{5}", 
          penName, pm.ID, oldSelectedPenModel.Name, oldSelectedPenModel.ID, !string.IsNullOrEmpty(pm.UserCertificate), pm.FirmwareVersion) 
          : string.Format("Smartpen Selection changed to smartpen '{0}'(ID:{1}) from NO SMARTPEN SELECTED", penName, pm.ID);
        Logger.LogCategory(message, LoggerCategory);

        //save time pen was selected to database
        pm.TimePenLastSelected = DateTime.Now;
        // The saved time feeds the selection-time ordering that PopulatePenSelector uses when no
        // default pen applies.
        PenTable.CreateInstance().UpdateItem(pm);

        // Pens are compared by serial number, so reselecting the same pen refreshes the stored
        // model without raising SelectedPenChanged.
        if (_selectedPenModel == null || (_selectedPenModel != null && _selectedPenModel.SerialNumber != pm.SerialNumber))
        {
          //local selected pen to selected pen
          _selectedPenModel = pm;
          DoSelectedPenChanged(pm);
        }
        else
        {
          _selectedPenModel = pm;
        }
      }
      else
      {
        //local selected pen to null
        _selectedPenModel = null;
        // Listeners get a null model when nothing is selected.
        DoSelectedPenChanged(null);
      }
    }

    private static void AddPenToList(string penName)
    {
      Logger.LogCategory("Pen '" + penName + "' added to Smartpen selector", LoggerCategory);
      // On a non-UI thread the work is posted with BeginInvoke and runs later, after this method
      // returns.
      if (_penSelector.InvokeRequired)
      {
        _penSelector.BeginInvoke((MethodInvoker)(() =>
        {
          _penSelector.Items.Add(penName);
          // Only the first item added to an empty list is selected automatically, which fires the
          // selection handler.
          if (_penSelector.Items.Count == 1)
          {
            _penSelector.SelectedIndex = 0;
          }
        }));
      }
      else
      {
        _penSelector.Items.Add(penName);
        if (_penSelector.Items.Count == 1)
        {
          _penSelector.SelectedIndex = 0;
        }
      }
    }

    private static void RemovePenFromList(string penName)
    {
      Logger.LogCategory("Smartpen '" + penName + "' removed from smartpen selector", LoggerCategory);
      if (_penSelector.InvokeRequired)
      {
        // The posted call re-enters this method on the UI thread, where the else branch runs.
        _penSelector.BeginInvoke((MethodInvoker)(() =>
        {
          RemovePenFromList(penName);
        }));
      }
      else
      {

        // Checked before removal, because afterwards the removed name can no longer be the
        // selected item.
        bool wasSelected = penName.Equals(_penSelector.SelectedItem);
        // Mono's ComboBox moves the selection through the removed item while removing it: keep the handler out of that
        _penSelector.SelectedIndexChanged -= HandleSelectedPenChanged;
        try
        {
          _penSelector.Items.Remove(penName);
        }
        finally
        {
          // The handler is reattached in finally, so a throwing Remove does not leave selection
          // changes unhandled.
          _penSelector.SelectedIndexChanged += HandleSelectedPenChanged;
        }
        if (_penSelector.Items.Count > 0)
        {
          if (wasSelected)
          {
            _penSelector.SelectedIndex = 0;
            // The handler is called directly so the new first pen is processed even when
            // SelectedIndex was already 0 and no change event fires.
            HandleSelectedPenChanged(_penSelector, null);
          }
        }
        else
        {
          _selectedPenModel = null;
          // With the list empty, SelectedItem is null, so the handler takes its null branch and
          // raises SelectedPenChanged with null.
          HandleSelectedPenChanged(_penSelector, null);
        }
      }
    }

    private static void penTable_TableAfterUpdate(com.Quabenor.Desktop.Database.Engine.TableManagers.Core.AfterUpdateEventArguments<PenModel> updateArguments)
    {
      foreach (var model in updateArguments.ModelsUpdated)
      {
        // Deleted pens are removed only if their name is listed; created pens are added without
        // checking for an existing entry.
        if (model.Value.LastUpdateAction == com.Quabenor.Desktop.Database.Engine.Models.UpdateActionPerformed.Deleted
          && _penSelector.Items.Contains(model.Value.Name))
        {
          RemovePenFromList(model.Value.Name);
        }
        if (model.Value.LastUpdateAction == com.Quabenor.Desktop.Database.Engine.Models.UpdateActionPerformed.Created)
        {
          AddPenToList(model.Value.Name);
        }
      }
    }
    #endregion
  }
}
