/*
 * Hosts a single data-entry form. OnCreate locks the application and then works on a thread-pool
 * thread: it reads the form index, record id and target tab from the intent extras and resolves
 * the form and its record. It then builds the form's control tree and action buttons on the UI
 * thread. The built FormContainerControl is the shared state through which activity and permission
 * results are routed, by searching its child containers for the requester that owns the request
 * code. Back and the Up button both open a save, discard or cancel prompt, and ReturnHome calls
 * Unlock to match the Lock taken at creation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Actions;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Form;
using PrineVan.Mobile.Droid.Controls.Form.Action;
using PrineVan.Mobile.Hub.Configuration.Variables;
using PrineVan.Mobile.Hub.Snapshot;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Workflows;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Droid.Activities
{
  /// <summary>
  /// AdjustPan makes the window pan, rather than resize, when the soft keyboard appears.
  /// </summary>
  [Activity(ParentActivity = typeof(HomeActivity), WindowSoftInputMode = SoftInput.AdjustPan)]
  public class FormActivity : BaseActivity, IFormActivity
  {
    public const string ACTIVITY_KEY = "FormActivity";

    protected override string ActivityKey
    {
      get
      {
        return ACTIVITY_KEY;
      }
    }

    /// <summary>
    /// Assigned on the background thread in OnCreate only when a form resolves, so it can still be
    /// null while loading or if no form is found.
    /// </summary>
    protected RecordController Controller { get; private set; }
    /// <summary>
    /// Supplies the buttons placed in ActionBarLayout and is also handed to the container builder.
    /// </summary>
    protected IActionProvider ActionProvider { get; private set; }

    protected LinearLayout ActionBarLayout { get; private set; }
    protected LinearLayout FocusableFormLayoutContainer { get; private set; }

    protected GestureDetector GestureDetector { get; private set; }

    /// <summary>
    /// Null until BuildFormAsync assigns it, and stays null if building throws; result routing and
    /// OnStop's receiver cleanup both start from it.
    /// </summary>
    private IFormContainerControl FormContainerControl;

    /// <summary>
    /// When set, this takes precedence over the tree search in ProvideActivityResult, but it still
    /// receives a result only if its RequestCodes contain the incoming code.
    /// </summary>
    public IActivityResultRequester CurrentActivityResultRequester { get; set; }

    public IRequestPermissionsResultRequester CurrentRequestPermissionsResultRequester { get; set; }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      // Matched by the Unlock call in ReturnHome(Type).
      VelocityApplication.Lock();

      this.SetContentView(Resource.Layout.View_Form);

      var layout = this.FindViewById<LinearLayout>(Resource.Id.layout_Form_FormLayout);
      var textViewProgress = this.FindViewById<TextView>(Resource.Id.textview_Form_Progress);

      this.ActionBarLayout = this.FindViewById<LinearLayout>(Resource.Id.layout_Form_Action);
      this.FocusableFormLayoutContainer = this.FindViewById<LinearLayout>(Resource.Id.layout_Form_Container);

      // Asks the parent views not to intercept touch events meant for the action button row.
      this.ActionBarLayout.RequestDisallowInterceptTouchEvent(true);

      var toolbar = (Android.Support.V7.Widget.Toolbar)this.FindViewById(Resource.Id.toolbar);

      base.SetSupportActionBar(toolbar);
      SupportActionBar.SetDisplayHomeAsUpEnabled(true);
      SupportActionBar.SetDisplayShowHomeEnabled(true);
      SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.IconNavigationBack);

      // Fed from OnTouchEvent; horizontal flings become next/previous broadcasts.
      this.GestureDetector = new GestureDetector(this, new UserInterfaceGestureDetector(this));

      // prepare form
      ThreadPool.QueueUserWorkItem((object o) => {
        // Runs off the UI thread because it reads the repository and configuration; view changes
        // below are sent through RunOnUiThread.
        int? formId = null;
        int? recordId = null;
        string targetTab = null;
        if (Intent.Extras != null)
        {
          if (Intent.Extras.ContainsKey("FormIndex"))
          {
            formId = Intent.Extras.GetInt("FormIndex");
          }

          if (Intent.Extras.ContainsKey("RecordId"))
          {
            recordId = Intent.Extras.GetInt("RecordId");
          }

          if (Intent.Extras.ContainsKey("TargetTab"))
          {
            targetTab = Intent.Extras.GetString("TargetTab");
          }
        }

        IForm form = null;
        RecordEntity record = null;

        // An existing, non-new record picks the form: by its workflow entity and state when
        // workflows are configured, otherwise by the first form whose entity name matches. A new
        // record leaves form null so that FormIndex decides, but the loaded record is still used.
        if (recordId.HasValue)
        {
          record = Repository.GetSingle<RecordEntity, int>(recordId.Value);

          if (record != null && !record.IsNew())
          {
            if (VelocityApplication.Configuration.Workflows != null && VelocityApplication.Configuration.Workflows.Any())
            {
              form = VelocityApplication.Configuration.GetForm(record.WorkflowEntityName, record.WorkflowEntityStateName);
            }
            else
            {
              form = VelocityApplication.Configuration.Forms.Where((f) => f.Settings.EntityName == record.WorkflowEntityName).FirstOrDefault();
            }
          }
        }

        // FormIndex is a position in the add-new form list, e.g. 2 selects the third entry.
        if (form == null && formId.HasValue)
        {
          form = VelocityApplication.Configuration.GetAddNewForms().ElementAt(formId.Value);
        }

        // When neither the record nor the index yields a form, the else branch returns to
        // HomeActivity, which also releases the lock.
        if (form != null)
        {
          // A fresh record for the form's entity in its default state is created only when none
          // was loaded.
          if (record == null)
          {
            record = RecordController.CreateNewRelationship(form.Settings.EntityName, form.Settings.GetDefaultState());
          }

          // The load event is recorded only when no target tab was passed.
          if (string.IsNullOrEmpty(targetTab))
          {
            UserActions.RecordRecordEvent("Form Loaded", record);
          }

          Controller = new RecordController(record, RecordSnapshotProvider.Instance);
          // Called by the controller when it needs a context; it supplies the #TODAY, #NOW and
          // #IDENTITY variables.
          Controller.ApplicationContextProvider = CreateApplicationConfigurationContext;

          ActionProvider = new FormActionProvider(form, Controller, RecordSnapshotProvider.Instance);

          RunOnUiThread(async () => {
            if (form.Title != null)
            {
              SupportActionBar.Title = $"{form.Title.Evaluate()} ({record.GetWorkflowStatusString()})";
            }

            // The continuation is empty and is awaited, so the code after this call runs once the
            // form has been built.
            await this.BuildFormAsync(form, layout, textViewProgress).ContinueWith((t) => { });

            // Sent only after the awaited build, so the built form already exists when the tab
            // name arrives.
            if (!string.IsNullOrEmpty(targetTab))
            {
              var intent = new Intent("FormUserInterfaceChange");
              intent.PutExtra("MessageContent", targetTab);

              this.SendOrderedBroadcast(intent, null);
            }
          });
        }
        else
        {
          // ok, we give up
          this.ReturnHome();
        }
      });
    }

    /// <summary>
    /// Unregisters the form's tab-change receiver when stopping. The empty catch absorbs the
    /// exception Android throws for a receiver that is not currently registered, for example on a
    /// repeat stop.
    /// </summary>
    protected override void OnStop()
    {
      if (this.FormContainerControl is FormControl)
      {
        var f = this.FormContainerControl as FormControl;

        if (f.TabChangeBroadcastReceiver != null)
        {
          try
          {
            this.UnregisterReceiver(f.TabChangeBroadcastReceiver);
          }
          catch (Exception) { }
        }
      }

      base.OnStop();
    }

    /// <summary>
    /// Builds the container with an Android builder and adds it to the layout only if it is a
    /// FormControl view. It then swaps the progress text for the layout and fills the action row. A
    /// build exception is logged and swallowed, so the progress text is still hidden and actions
    /// are requested with whatever container is set.
    /// </summary>
    private async Task BuildFormAsync(IForm form, LinearLayout layout, TextView textViewProgress)
    {
      try
      {
        this.FormContainerControl = await this.Controller.BuildForm(new AndroidContainerBuilder(this, ActionProvider, Controller), form);
      }
      catch (Exception exception)
      {
        ApplicationUsage.RecordError(exception, "Error building form");
      }

      if (this.FormContainerControl is FormControl)
      {
        layout.AddView(this.FormContainerControl as FormControl, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
      }

      textViewProgress.Visibility = ViewStates.Gone;
      layout.Visibility = ViewStates.Visible;

      var actionBuilder = new AndroidActionBuilder(this, FocusableFormLayoutContainer);
      if (ActionProvider != null)
      {
        var actions = ActionProvider.GetActionsForForm(this.FormContainerControl);

        var metrics = new DisplayMetrics();
        this.WindowManager.DefaultDisplay.GetMetrics(metrics);

        int width;

        // Each button gets an equal share of the screen width: on a 1080-pixel display, 3 actions
        // give each a minimum of 360 pixels, and five or more also get a quarter (270) each. With
        // zero actions the row is hidden.
        switch (actions.Count())
        {
          case 0:
            width = 0;
            this.ActionBarLayout.SetVisible(false, true);
            break;
          case 1:
            width = metrics.WidthPixels;
            break;
          case 2:
            width = metrics.WidthPixels / 2;
            break;
          case 3:
            width = metrics.WidthPixels / 3;
            break;
          case 4:
          default:
            width = metrics.WidthPixels / 4;
            break;
        }

        foreach (var a in actions)
        {
          // A built action that is not a View is skipped.
          var formActionControl = actionBuilder.BuildAction(a) as View;

          if (formActionControl != null)
          {
            formActionControl.SetMinimumWidth(width);

            this.ActionBarLayout.AddView(formActionControl);
          }
        }
      }
    }

    /// <summary>
    /// The Up arrow uses the same save prompt as Back instead of parent navigation; returning false
    /// leaves other menu items to default handling.
    /// </summary>
    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      if (item.ItemId == Android.Resource.Id.Home)
      {
        this.HandleReturnHome();

        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// The base result is ignored; the gesture detector's answer decides whether the touch is
    /// consumed.
    /// </summary>
    public override bool OnTouchEvent(MotionEvent ev)
    {
      base.OnTouchEvent(ev);

      return this.GestureDetector.OnTouchEvent(ev);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
      base.OnActivityResult(requestCode, resultCode, data);

      // Routes the result into the form's control tree.
      this.ProvideActivityResult(this.FormContainerControl, requestCode, resultCode, data);

      System.GC.Collect();
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnumAttribute] Permission[] grantResults)
    {
      base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

      ProvideRequestPermissionsResult(FormContainerControl, requestCode, permissions, grantResults);

      System.GC.Collect();
    }

    public override void OnBackPressed()
    {
      this.HandleReturnHome();
    }

    private void HandleReturnHome()
    {
      if (this.CurrentFocus != null)
      {
        this.CurrentFocus.ClearFocus();
      }

      var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
      builder.SetMessage(Resource.String.dialog_unsaved_message);
      // Yes saves through a new RecordExplicitSaveProvider, tells local listeners with a
      // DraftRecordSaved broadcast, then leaves.
      builder.SetPositiveButton(Resource.String.dialog_yes, (a, b) =>
      {
        // HINT: Save from within controller breaks bind back of controls, so save from here.
        var provider = new RecordExplicitSaveProvider(this.Controller, RecordSnapshotProvider.Instance);
        provider.Save();

        Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(new Intent("DraftRecordSaved"));

        this.ReturnHome();
      });
      // No discards the controller's unsaved changes; the null-conditional covers a Controller
      // that has not been set yet.
      builder.SetNegativeButton(Resource.String.dialog_no, (a, b) =>
      {
        this.Controller?.ClearUnsavedChanges();

        this.ReturnHome();
      });
      // Together with SetCancelable(false), Cancel is the only way to close the prompt and stay on
      // the form.
      builder.SetNeutralButton(Resource.String.dialog_cancel, (a, b) => {});
      builder.SetCancelable(false);
      builder.Show();
    }

    private void ReturnHome()
    {
      this.ReturnHome(typeof(HomeActivity));
    }

    /// <summary>
    /// Unlocks before starting the next activity; passing null only finishes this one.
    /// </summary>
    private void ReturnHome(Type activityType)
    {
      VelocityApplication.Unlock();

      if (activityType != null)
      {    
        var intent = new Intent(this, activityType);
        intent.AddFlags(ActivityFlags.NewTask);

        this.StartActivity(intent);
      }

      this.Finish();
    }

    private void ProvideActivityResult(IContainerControl control, int requestCode, Result resultCode, Intent data)
    {
      // An explicitly set requester wins, otherwise the tree is searched. Either way, the final
      // RequestCodes check means only the owner of the code receives the result.
      var requester = this.CurrentActivityResultRequester ?? this.FindActivityResultRequester(control, requestCode);

      if (requester != null && requester.RequestCodes.Contains(requestCode))
      {
        requester.OnActivityResult(requestCode, resultCode, data);
      }
    }

    /// <summary>
    /// A depth-first, pre-order search: the control is checked before its children, the first match
    /// in child order is returned, and null comes back when nothing claims the code.
    /// </summary>
    private IActivityResultRequester FindActivityResultRequester(IContainerControl control, int requestCode)
    {
      IActivityResultRequester requester = null;

      if (control is IActivityResultRequester)
      {
        requester = control as IActivityResultRequester;

        if (requester != null && requester.RequestCodes.Contains(requestCode))
        {
          return requester;
        }
      }

      if (control?.ChildContainerControls != null)
      {
        foreach (var child in control.ChildContainerControls)
        {
          requester = this.FindActivityResultRequester(child, requestCode);

          if (requester != null)
          {
            return requester;
          }
        }
      }

      return null;
    }

    private void ProvideRequestPermissionsResult(IContainerControl control, int requestCode, string[] permissions, [GeneratedEnumAttribute] Permission[] grantResults)
    {
      var requester = this.CurrentRequestPermissionsResultRequester ?? this.FindRequestPermissionsResultRequester(control, requestCode);

      if (requester != null && requester.RequestCodes.Contains(requestCode))
      {
        requester.OnRequestPermissionsResult(requestCode, permissions, grantResults);
      }
    }

    /// <summary>
    /// The same search as FindActivityResultRequester, applied to permission requesters.
    /// </summary>
    private IRequestPermissionsResultRequester FindRequestPermissionsResultRequester(IContainerControl control, int requestCode)
    {
      IRequestPermissionsResultRequester requester = null;

      if (control is IRequestPermissionsResultRequester)
      {
        requester = control as IRequestPermissionsResultRequester;

        if (requester != null && requester.RequestCodes.Contains(requestCode))
        {
          return requester;
        }
      }

      if (control?.ChildContainerControls != null)
      {
        foreach (var child in control.ChildContainerControls)
        {
          requester = FindRequestPermissionsResultRequester(child, requestCode);

          if (requester != null)
          {
            return requester;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Builds a new context on every call; #IDENTITY reads the current user through
    /// VelocityApplication.
    /// </summary>
    private IConfigurationContext CreateApplicationConfigurationContext()
    {
      var context = new ApplicationConfigurationContext();
      context.RegisterVariable("#TODAY", new TodayApplicationVariableProvider());
      context.RegisterVariable("#NOW", new NowApplicationVariableProvider());
      context.RegisterVariable("#IDENTITY", new CurrentUserApplicationVariableProvider(this.VelocityApplication));

      return context;
    }
  }

  /// <summary>
  /// Turns horizontal flings into ordered broadcasts. A right-to-left swipe (start RawX 800, end
  /// 200) asks for the next item, and left-to-right asks for the previous. Equal RawX sends
  /// neither, and since only RawX is compared, a mostly vertical fling with any horizontal drift
  /// also sends one.
  /// </summary>
  class UserInterfaceGestureDetector : GestureDetector.SimpleOnGestureListener
  {
    protected Context Context { get; private set; }

    public UserInterfaceGestureDetector(Context context)
    {
      this.Context = context;
    }

    public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
    {
      // HINT: Swipe Right to Left.
      if (e1.RawX > e2.RawX)
        this.Context.SendOrderedBroadcast(new Intent("FormUserInterfaceShowNext"), null);

      // HINT: Swipe Left to Right.
      if (e1.RawX < e2.RawX)
        this.Context.SendOrderedBroadcast(new Intent("FormUserInterfaceShowPrevious"), null);

      return base.OnFling(e1, e2, velocityX, velocityY);
    }
  }
}
