/*
 * Hands out third-party license notices as ILicense objects built from pairs of internal name and
 * text constants. GetLicenses is an iterator extension on IApplication: nothing is built until
 * enumeration starts, and each pass creates a new CoreLicense for each of the six pairs in a fixed
 * order. TryGetLicense does not search that sequence; it sets its out value to null and returns
 * false for every key.
 */
using System.Collections.Generic;
using System.Linq;
using static PrineVan.Mobile.Core.I18n.ApplicationStringProvider;

namespace PrineVan.Mobile.Core.Licenses
{
    /// <summary>
    /// Provides the licenses required for the app.
    /// </summary>
    public static class LicensesProvider
    {
        internal const string License_Android_Name = "Android";
        /// <summary>
        /// Built by concatenating literals, which C# treats as one constant expression, so the
        /// result is still valid as a const.
        /// </summary>
        internal const string License_Android_License =
            "(https://www.android.com/); All Versions; "
            + "Distributed under the Apache Software License, Version 2.0 (http://www.apache.org/licenses/LICENSE-2.0); "
            + "Copyright (c) Google and others. All rights reserved.; "
            + "This product includes software developed by the Android Open Source Project;";

        internal const string License_Mono_Name = "Mono";
        internal const string License_Mono_License = "(http://www.mono-project.com/); Version 1.2; Distributed under the MIT license (https://github.com/mono/mono/blob/master/LICENSE); Copyright (c) 2012 The Mono Project. All rights reserved.; This product includes software developed by the Mono Project";

        internal const string License_OpenSSL_Name = "OpenSSL";
        internal const string License_OpenSSL_License = "(https://www.openssl.org/); Version 1.0 and 1.1; Distributed under the OpenSSL License (https://www.openssl.org/source/license.html); Copyright (c) 1998-2017 The OpenSSL Project. All rights reserved.; This product includes software developed by the OpenSSL Project for use in the OpenSSL Toolkit (http://www.openssl.org/) ";

        internal const string License_SqlCipher_Name = "SQL Cipher";
        /// <summary>
        /// This entry carries the full license wording with CRLF line breaks and a blank line
        /// before the disclaimer, instead of the single-line "; " layout of the other entries.
        /// </summary>
        internal const string License_SqlCipher_License =
            "(https://www.zetetic.net/sqlcipher/); Copyright (c) 2008-2012 Zetetic LLC\r\n" +
            "All rights reserved.\r\n" +
            "Redistribution and use in source and binary forms, with or without modification, are permitted provided that the following conditions are met:\r\n" +
            "* Redistributions of source code must retain the above copyright notice, this list of conditions and the following disclaimer.\r\n" +
            "* Redistributions in binary form must reproduce the above copyright notice, this list of conditions and the following disclaimer in the documentation and/or other materials provided with the distribution.\r\n" +
            "* Neither the name of the ZETETIC LLC nor the names of its contributors may be used to endorse or promote products derived from this software without specific prior written permission.\r\n\r\n" +
            "THIS SOFTWARE IS PROVIDED BY ZETETIC LLC ''AS IS'' AND ANY EXPRESS OR IMPLIED WARRANTIES, INCLUDING, BUT NOT LIMITED TO, THE IMPLIED WARRANTIES OF MERCHANTABILITY AND FITNESS FOR A PARTICULAR PURPOSE ARE " +
            "DISCLAIMED. IN NO EVENT SHALL ZETETIC LLC BE LIABLE FOR ANY DIRECT, INDIRECT, INCIDENTAL, SPECIAL, EXEMPLARY, OR CONSEQUENTIAL DAMAGES (INCLUDING, BUT NOT LIMITED TO, PROCUREMENT OF SUBSTITUTE GOODS OR SERVICES; " +
            "LOSS OF USE, DATA, OR PROFITS; OR BUSINESS INTERRUPTION) HOWEVER CAUSED AND ON ANY THEORY OF LIABILITY, WHETHER IN CONTRACT, STRICT LIABILITY, OR TORT (INCLUDING NEGLIGENCE OR OTHERWISE) ARISING IN ANY WAY OUT OF THE " +
            "USE OF THIS SOFTWARE, EVEN IF ADVISED OF THE POSSIBILITY OF SUCH DAMAGE.";

        internal const string License_SQLiteNet_Name = "SQLite-net";
        internal const string License_SQLiteNet_License = "(https://github.com/praeclarum/sqlite-net); Version 1.2; Distributed under the SQLite-net license (https://github.com/praeclarum/sqlite-net/blob/master/LICENSE.md); Copyright (c) 2009-2016 Krueger Systems, Inc. All rights reserved.; This product includes software developed by Krueger Systems, Inc.";

        internal const string License_SQLiteNetPcl_Name = "SQLiteNET-PCL";
        internal const string License_SQLiteNetPcl_License = "(https://github.com/oysteinkrog/SQLite.Net-PCL); Version 1.2; Distributed under the MIT license (http://github.com/oysteinkrog/SQLite.Net-PCL/blob/master/license.md); Copyright (c) 2009-2012 Krueger Systems, Inc. Copyright (c) 2013 Øystein Krog. All rights reserved.; This product includes software developed by Krueger Systems, Inc. and Øystein Krog";

        /// <summary>
        /// Gets all the licenses for the application.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{ILicense}"/>, or an empty collection if there are no licenses.</returns>
        /// <param name="application">The running application.</param>
        public static IEnumerable<ILicense> GetLicenses(this IApplication application)
        {
            // The yields run lazily in this order, one per MoveNext, so callers receive the
            // licenses in this sequence; enumerating twice builds fresh CoreLicense objects, so
            // items from separate passes are distinct references. The third constructor argument
            // is null for all six entries.
            yield return new CoreLicense(License_Android_Name, License_Android_License, null);

            yield return new CoreLicense(License_Mono_Name, License_Mono_License, null);

            yield return new CoreLicense(License_OpenSSL_Name, License_OpenSSL_License, null);
            yield return new CoreLicense(License_SqlCipher_Name, License_SqlCipher_License, null);
            yield return new CoreLicense(License_SQLiteNet_Name, License_SQLiteNet_License, null);
            yield return new CoreLicense(License_SQLiteNetPcl_Name, License_SQLiteNetPcl_License, null);
        }

        /// <summary>
        /// Tries to get a license from the application.
        /// </summary>
        /// <returns>Returns <c>true</c> if a matching license is found, <c>false</c> otherwise.</returns>
        /// <param name="application">The running application.</param>
        /// <param name="licenseKey">The key of the license to find.</param>
        /// <param name="license">The found license, or <c>null</c> if no license matches the specified key.</param>
        public static bool TryGetLicense(this IApplication application, string licenseKey, out ILicense license)
        {
            // C# requires an out parameter to be assigned on every path before the method returns,
            // so license is set to null before false is returned.
            license = null;
            return false;
        }
    }
}
