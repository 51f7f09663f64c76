/*
 * Application exception types that each carry an integer errorCode and put it in front of the
 * message as "errorCode: N, text". The parameterless, message-only and exception-only constructors
 * default to WebApiErrorCode.FAITAL. The network, cancel and asset-load subclasses choose their
 * own code or text and chain down to the three-argument AppException constructor.
 */
using System;

namespace drop
{
    public class AppException:Exception
    {
        public readonly int errorCode;

        public AppException() : this(WebApiErrorCode.FAITAL, null, null)
        { }
        public AppException(string message) : this(WebApiErrorCode.FAITAL, message, null)
        { }
        public AppException(Exception ex) : this(WebApiErrorCode.FAITAL, null, ex)
        { }
        public AppException(int errorCode, string message):base("errorCode: " + errorCode + ", " + message)
        {
            this.errorCode = errorCode;
        }
        /// <summary>
        /// A null message becomes "", so AppException(1001, null, ex) gets the message "errorCode:
        /// 1001, ".
        /// </summary>
        public AppException(int errorCode, string message, Exception innerException):
            base("errorCode: " + errorCode + ", " + (message ?? ""), innerException)
        { 
            this.errorCode = errorCode;
        }
        public AppException(int errorCode) : this(errorCode, null, null)
        {
        }
    }

    public class SystemNetworkException : AppException
    {
        public string errorMessage;

        /// <summary>
        /// Passes null as the message, so Message holds only the code prefix while the text is kept
        /// separately in errorMessage.
        /// </summary>
        public SystemNetworkException(int errorCode, string errorMessage, Exception innerEx) :
            base(errorCode, null, innerEx)
        {
            this.errorMessage = errorMessage;
        }

        public SystemNetworkException(int errorCode, string errorMessage) : this(errorCode, errorMessage, null)
        {
        }
    }

    public class CancelException : AppException
    {
        public CancelException(Exception innerEx) : base(innerEx)
        {
        }
        public CancelException():this(null)
        { }
    }

    public class AssetLoadException : AppException
    {
        public readonly string assetName;

        /// <summary>
        /// The code is always WebApiErrorCode.ASSET_LOAD, and a null assetName shows up as '' in
        /// the message.
        /// </summary>
        public AssetLoadException(string assetName, Exception innerEx):
            base(WebApiErrorCode.ASSET_LOAD, "assetName: '" + (assetName ?? "") + "'", innerEx)
        {
            this.assetName = assetName;
        }

        public AssetLoadException(string assetName) : this(assetName, null)
        { }
    }
}
