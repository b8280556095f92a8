/*
 * Decides where the app goes each time this launcher screen resumes, doing the checks on a
 * thread-pool thread. If the application is not running, it calls Run. If it is running but not
 * ready, it opens PartnerIdActivity. If it is ready, it reopens the activity whose key is stored
 * under "LastAndroidActivity", or HomeActivity if no type comes back. NoHistory keeps this screen
 * off the back stack.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.CustomTabs;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Theme = "@style/PrineVan.Splash", NoHistory = true, MainLauncher = true)]
    public class SplashActivity : BaseActivity, IAutomaticallyCloseActivity, IApplicationSetupActivity
    {
        #region Variable

        public const string ACTIVITY_KEY = "SplashActivity";

        #endregion

        #region Propert
        
        protected override string ActivityKey
        {
            get { return ACTIVITY_KEY; }
        }

        #endregion

        #region Delegate
        #endregion

        #region Override

        protected override void OnResume()
        {
           base.OnResume();

           // The checks and StartActivity calls run on a thread-pool thread, not the UI thread.
           ThreadPool.QueueUserWorkItem((o) => {
                if(VelocityApplication.IsRunning())
                {
                    if(VelocityApplication.IsReady())
                    {
                        Type lastActivity = null;

                        if(VelocityApplication.Settings != null)
                        {
                            // The stored key is mapped back to an activity type. A null result, or
                            // missing settings, leads to HomeActivity below.
                            lastActivity = BaseActivity.GetActivityTypeByKey(VelocityApplication.Settings.GetTextValue("LastAndroidActivity"));
                        }
                            
                        if(lastActivity != null)
                        {
                            StartActivity(lastActivity);
                        }
                        else
                        {
                            StartActivity(typeof(HomeActivity));
                        }
                    }
                    else
                    {
                        StartActivity(typeof(PartnerIdActivity));
                    }
                }
                else
                {
                    // This branch starts no activity itself.
                    VelocityApplication.Run();
                }
            });
        }

        #endregion
    }
}
