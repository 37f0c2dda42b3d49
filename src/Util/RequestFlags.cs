/*
 * Keeps three request options (MTOM encoding, schema validation and signing) as bits in one
 * RequestFlagsType value. Each bool property sets its bit with OR, clears it with AND NOT, and
 * reads it through checkFlag.
 */
namespace Dradatix.Core.Util
{
    internal class RequestFlags
    {
        private RequestFlagsType _requestFlags;

        public RequestFlags()
        {
            _requestFlags = RequestFlagsType.None;
        }

        public RequestFlags(bool mtom, bool schemaValidation, bool signing)
        {
            // Starting from None means only the options passed as true end up set.
            _requestFlags = RequestFlagsType.None;
            MTOM = mtom;
            SchemaValidation = schemaValidation;
            Signing = signing;
        }

        public bool MTOM
        {
            get { return checkFlag(RequestFlagsType.MtomEncoding); }
            set
            {
                if (value)
                {
                    _requestFlags |= RequestFlagsType.MtomEncoding;
                }
                else
                {
                    _requestFlags &= ~(RequestFlagsType.MtomEncoding);
                }
            }
        }

        public bool SchemaValidation
        {
            get { return checkFlag(RequestFlagsType.SchemaValidation); }
            set
            {
                if (value)
                {
                    _requestFlags |= RequestFlagsType.SchemaValidation;
                }
                else
                {
                    _requestFlags &= ~(RequestFlagsType.SchemaValidation);
                }
            }
        }

        public bool Signing
        {
            get { return checkFlag(RequestFlagsType.Security); }
            set
            {
                if (value)
                {
                    _requestFlags |= RequestFlagsType.Security;
                }
                else
                {
                    _requestFlags &= ~(RequestFlagsType.Security);
                }
            }
        }

        private bool checkFlag(RequestFlagsType checkVal)
        {
            // Returns true only when every bit of checkVal is set, not merely some of them.
            return ((_requestFlags & checkVal) == checkVal);
        }
    }
}
