using System.Collections.Generic;
using Android.App;
using PrineVan.Mobile.Droid.Application.Configuration;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    // Avoid a collision between the ContentProvider entries of the 'Xamarin Media' 
    // Plugin and the 'Support Library'.  If there is a collision, you will get an
    // exception when viewing a Java Stack similar to:
    //
    //    Caused by: java.lang.RuntimeException: Unable to get provider mono.MonoRuntimeProvider: 
    //                  java.lang.IllegalStateException: Already added: FileProvider{b05e7d7 mOpenHelper=null}
    // or
    //    Caused by: java.lang.RuntimeException: Unable to get provider mono.MonoRuntimeProvider: 
    //                  java.lang.IllegalStateException: Already added: MediaFileProvider{ad6ec6b mOpenHelper=null}
    //
    // http://stackoverflow.com/a/40540024/1749027
    public class AndroidFileProvider : Android.Support.V4.Content.FileProvider
    {
        public AndroidFileProvider() { }

        /// <summary>
        /// Must equal the authority declared for this provider in the manifest or URI creation
        /// fails.
        /// </summary>
        public static string FileProviderAuthority = "com.prinevan.prinevan.fileprovider";
    }
}
