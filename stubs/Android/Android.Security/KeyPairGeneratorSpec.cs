// Stand-in for the Android framework: Android.Security key pair specs (before API 23).
using Android.Content;
using Java.Math;
using Java.Security;
using Java.Security.Spec;
using Java.Util;
using Javax.Security.Auth.X500;

namespace Android.Security
{
    public class KeyPairGeneratorSpec : Java.Lang.Object, IAlgorithmParameterSpec, IKeyAlias
    {
        private readonly string alias;

        private KeyPairGeneratorSpec(string alias)
        {
            this.alias = alias;
        }

        string IKeyAlias.Alias
        {
            get { return alias; }
        }

        public sealed class Builder : Java.Lang.Object
        {
            private string alias;

            public Builder(Context context)
            {
            }

            public KeyPairGeneratorSpec Build()
            {
                // Android throws IllegalArgumentException when the alias, subject, serial number
                // or dates are missing, but this stub keeps only the alias.
                return new KeyPairGeneratorSpec(alias);
            }

            public Builder SetAlias(string alias)
            {
                this.alias = alias;
                return this;
            }

            public Builder SetEndDate(Date endDate)
            {
                return this;
            }

            public Builder SetSerialNumber(BigInteger serialNumber)
            {
                return this;
            }

            public Builder SetStartDate(Date startDate)
            {
                return this;
            }

            public Builder SetSubject(X500Principal subject)
            {
                return this;
            }
        }
    }
}
