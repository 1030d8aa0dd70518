/*
 * Holds the string keys used for per-bank configuration rows, one validation message, the enums
 * for channels, transaction types and fee kinds, the settings read from the application config
 * file, and two exception types. ConfParameterConstants values are matched against the paramkey
 * column by ConfParamDBHelper and by the in-memory lookups in SysConfigurationManager.
 * TransformOperationBase.Transform catches only the two exception types declared here and turns
 * them into a failed response.
 */
using System.Configuration;

namespace Common.Constants
{
    /// <summary>
    /// Each value equals its own member name. It is stored as ParamKey in confparameter rows,
    /// either for one bank or with no bank as a default.
    /// </summary>
    public static class ConfParameterConstants
    {
        public const string TransactionSMSTemplate = "TransactionSMSTemplate";
        public const string TransactionSMSTemplateVoid = "TransactionSMSTemplateVoid";
        public const string MerchantAppName = "MerchantAppName";
        public const string DefaultCurrencyCode = "DefaultCurrencyCode";
        public const string LinkedAppName = "LinkedAppName";
        public const string IsMDRExceptional = "IsMDRExceptional";
        /// <summary>
        /// The value stored under this key has the form "first-last", for example "1000-1999".
        /// UpdateMerchantIdsRange splits it on the hyphen.
        /// </summary>
        public const string MerchantIdsRange = "MerchantIdsRange";
        public const string UserCreationSubjectEmailTemplate = "UserCreationSubjectEmailTemplate";
        public const string UserCreationBodyEmailTemplate = "UserCreationBodyEmailTemplate";
        public const string UserResetPasswordSubjectEmailTemplate = "UserResetPasswordSubjectEmailTemplate";
        public const string UserResetPasswordBodyEmailTemplate = "UserResetPasswordBodyEmailTemplate";
        public const string OrderRequestSubjectEmailTemplate = "OrderRequestSubjectEmailTemplate";
        public const string OrderRequestBodyEmailTemplate = "OrderRequestBodyEmailTemplate";
        public const string OrderPaymentSubjectEmailTemplate = "OrderPaymentSubjectEmailTemplate";
        public const string OrderPaymentBodyEmailTemplate = "OrderPaymentBodyEmailTemplate";
    }

    public static class MwServerConstants
    {
        public const string InvalidmVisaBin = "mVisa BIN must be 8 digits";
    }

    public static class mVisaConstants
    {
        public const string mVisaBin = "mVisa BIN";
    }

    /// <summary>
    /// Values are set explicitly from 1, so any integer stored for a channel keeps its meaning if
    /// members are reordered.
    /// </summary>
    public enum ChanelsEnum { Ecommerce = 1, Web = 2, Pos = 3, MicroApp = 4 }

    /// <summary>
    /// There are no explicit values here, so Sell is 0 and Void is 1.
    /// </summary>
    public enum TransactionTypeEnum { Sell, Void }

    public enum EnvironmentName { Dev, Staging, Production }

    public enum CommunicationMessageFormat { ICSMiGS = 1, ICSNative = 2 }

    public enum DefaultFees { Pos = 1, Subscription = 2 }

    public static class FeesConstants
    {
        /// <summary>
        /// Each nested enum restarts at 1, so one integer means different things in different
        /// enums. For example, 2 is Void, CashOut, Refund, Refund, Void and Yearly in turn.
        /// </summary>
        public enum FessPosTransactionType { Sell = 1, Void = 2, Refund = 3 }
        public enum FessTahweelTransactionType { Transfer = 1, CashOut = 2 }
        public enum FessmVisaTransactionType { Purchase = 1, Refund = 2 }
        public enum FessMeezaTransactionType { Purchase = 1, Refund = 2 }
        public enum FeesSMSType { Sell = 1, Void = 2 }
        public enum FessSubscriptionType { Monthly = 1, Yearly = 2 }
    }

    /// <summary>
    /// These names match the CubeBankId, SchemeClientId and ChannelId properties of the PWMS scheme
    /// requests.
    /// </summary>
    public enum SecureHashKeys { CubeBankId, SchemeClientId, ChannelId }

    public enum CUBELang { NotDefined }
}

namespace Common.Constants.Resources
{
    // The settings, read once: under Mono, touching System.Web's HostingEnvironment outside ASP.NET empties ConfigurationManager.
    public static class SOLRANEX_App_GlobalResources
    {
        /// <summary>
        /// All of these fields are set together when the class is first touched. If the "SOLRANEX"
        /// connection string is missing, the initializer throws a TypeInitializationException, and
        /// every later use of the class throws too.
        /// </summary>
        public static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["SOLRANEX"].ConnectionString;
        public static readonly string EnvironmentName = ConfigurationManager.AppSettings["EnvironmentName"];
        public static readonly string ExportFolder = ConfigurationManager.AppSettings["ExportFolder"];
        public static readonly string RC4Key = ConfigurationManager.AppSettings["RC4Key"];
        public static readonly string PwmsUrl = ConfigurationManager.AppSettings["PwmsUrl"];
        /// <summary>
        /// int.Parse throws when the setting is absent or not an integer. That failure happens at
        /// class initialization, so it blocks the connection string and every other setting as
        /// well.
        /// </summary>
        public static readonly int CubePwmsChannelId = int.Parse(ConfigurationManager.AppSettings["CubePwmsChannelId"]);
        public static readonly string CubePwmsSecretKey = ConfigurationManager.AppSettings["CubePwmsSecretKey"];
    }
}

namespace Common.Exceptions
{
    /// <summary>
    /// Transform catches this type and SOLRANEXSystemException and copies the message into the
    /// response Errors. Other exception types are not caught there.
    /// </summary>
    public class SOLRANEXBusinessException : System.Exception
    {
        public SOLRANEXBusinessException(string message) : base(message) { }
    }

    public class SOLRANEXSystemException : System.Exception
    {
        public SOLRANEXSystemException(string message) : base(message) { }
    }
}
