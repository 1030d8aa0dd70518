/*
 * Defines the request and response objects for bank administration, MDR templates, installment
 * BINs, transaction routes and the PWMS Tahweel scheme calls. Most requests derive from
 * RequestBase or PagingReq, and most responses derive from ResponseBase, whose Success and Errors
 * are filled by TransformOperationBase.Transform on failure. The DB helpers pass paged search
 * requests straight to Dapper, which binds each property by name to the matching @parameter in the
 * SQL, so renaming a property there changes the query. The PWMS messages derive from neither base
 * and carry their own Success flag and message.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    /// <summary>
    /// MerchantAppName, DefaultCurrencyCode, LinkedAppName and IsMDRExceptional share their names
    /// with ConfParameterConstants keys, whose confparameter values are strings.
    /// </summary>
    public class SaveBankReq : RequestBase
    {
        public Bank Bank { get; set; }
        public BankConfiguration BankConfiguration { get; set; }
        public List<BankHostVM> BankHostsEnabled { get; set; }
        public string MerchantAppName { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public string LinkedAppName { get; set; }
        /// <summary>
        /// This is a bool here, while FetchBankRes carries the same setting as a string.
        /// </summary>
        public bool IsMDRExceptional { get; set; }
        public DataTransferFile DataTransferFile { get; set; }
        public List<BankBinOnus> OnusBinList { get; set; }
        public TahweelScheme SchemeInfo { get; set; }
        public bool IsDeleteScheme { get; set; }
    }

    public class SaveBankRes : ResponseBase
    {
        public long BankId { get; set; }
    }

    /// <summary>
    /// BankDBHelper offers lookups by id, code and name that line up with BankId, BankCode and
    /// BankName.
    /// </summary>
    public class FetchBankReq : RequestBase
    {
        public long BankId { get; set; }
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string TransactionType { get; set; }
    }

    public class FetchBankRes : ResponseBase
    {
        public Bank Bank { get; set; }
        public ConfParameter SMSTemplate { get; set; }
        /// <summary>
        /// BankHostList matches GetBankHostByBankId, which returns every host with an isenabled
        /// flag. BankHostAllList matches GetAllBankHostByBankId, which returns only the bank's own
        /// link rows.
        /// </summary>
        public List<BankHostVM> BankHostList { get; set; }
        public List<BankHost> BankHostAllList { get; set; }
        public string MerchantAppName { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public string LinkedAppName { get; set; }
        public string IsMDRExceptional { get; set; }
        public TahweelScheme BankTahweelScheme { get; set; }
        public BankConfiguration BankConfiguration { get; set; }
        public DataTransferFile DataTransferFile { get; set; }
        public List<BankBinOnus> BankOnusBinList { get; set; }
    }

    public class FetchAllBankReq : RequestBase
    {
    }

    public class FetchAllBankRes : ResponseBase
    {
        public List<Bank> Banks { get; set; }
    }

    public class FetchAllBankWithDtfRequest : RequestBase
    {
    }

    public class FetchAllBankWithDtfResponse : ResponseBase
    {
        public List<BankWithDtf> Banks { get; set; }
    }

    /// <summary>
    /// In SearchBanks, a null Code or Name skips that filter, while an empty string matches every
    /// row through ILIKE '%%'. A DisplayLength of 0 returns all rows from DisplayStart onward.
    /// </summary>
    public class SearchBankReq : PagingReq
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsForExport { get; set; }
    }

    public class SearchBankRes : ResponseBase
    {
        public List<Bank> Banks { get; set; }
        /// <summary>
        /// The search queries compute the match count with count(*) OVER () before OFFSET and
        /// LIMIT. Every returned row therefore carries the full total, and a page past the end
        /// returns no rows and so no total.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class FetchEmailTemplateReq : RequestBase
    {
        public long BankId { get; set; }
    }

    /// <summary>
    /// Each template property shares its name with a ConfParameterConstants key.
    /// </summary>
    public class FetchEmailTemplateRes : ResponseBase
    {
        public string BankName { get; set; }
        public string UserCreationSubjectEmailTemplate { get; set; }
        public string UserCreationBodyEmailTemplate { get; set; }
        public string UserResetPasswordSubjectEmailTemplate { get; set; }
        public string UserResetPasswordBodyEmailTemplate { get; set; }
        public string OrderRequestSubjectEmailTemplate { get; set; }
        public string OrderRequestBodyEmailTemplate { get; set; }
        public string OrderPaymentSubjectEmailTemplate { get; set; }
        public string OrderPaymentBodyEmailTemplate { get; set; }
    }

    public class SaveBankMDRTemplateReq : RequestBase
    {
        public BankMDRTemplate BankMDRTemplate { get; set; }
        public List<MDRTemplate> MDRTemplate { get; set; }
        public List<BankMDRExceptional> BankMDRExceptional { get; set; }
    }

    public class SaveBankMDRTemplateRes : ResponseBase
    {
    }

    public class FetchBankMDRTemplateReq : RequestBase
    {
        public long BankMDRTemplateId { get; set; }
        public long BankId { get; set; }
    }

    public class FetchBankMDRTemplateRes : ResponseBase
    {
        public BankMDRTemplate BankMDRTemplate { get; set; }
        public List<MDRTemplate> MDRTemplate { get; set; }
        public List<BankMDRExceptional> BankMDRExceptional { get; set; }
    }

    public class FetchMDRTemplateReq : RequestBase
    {
        public long BankMDRTemplateId { get; set; }
        public long BankId { get; set; }
    }

    public class FetchMDRTemplateRes : ResponseBase
    {
        public List<MDRTemplate> MDRTemplate { get; set; }
    }

    public class SearchBankMDRTemplateReq : PagingReq
    {
        public long BankId { get; set; }
        public string Name { get; set; }
    }

    public class SearchBankMDRTemplateRes : ResponseBase
    {
        public List<BankMDRTemplate> BankMDRTemplates { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// MDRExpRules and MDRTemplateId fit the GetBankMDRExceptional(int, long) overload, and
    /// BankMDRExceptionalId fits the single-row overload.
    /// </summary>
    public class FetchBankMDRExceptionalReq : RequestBase
    {
        public long BankMDRExceptionalId { get; set; }
        public int MDRExpRules { get; set; }
        public long MDRTemplateId { get; set; }
    }

    public class FetchBankMDRExceptionalRes : ResponseBase
    {
        public List<BankMDRExceptional> BankMDRExceptional { get; set; }
    }
}

namespace Common.Message.InstallmentBinMessages
{
    /// <summary>
    /// SearchInstallmentBins treats Bin as a prefix, so "4" matches "45" and "4000". A null Bin or
    /// a BankId of 0 drops that filter.
    /// </summary>
    public class SearchInstallmentBinReq : PagingReq
    {
        public string Bin { get; set; }
        public long BankId { get; set; }
        public bool IsForExport { get; set; }
    }

    public class SearchInstallmentBinRes : ResponseBase
    {
        public List<InstallmentBin> InstallmentBin { get; set; }
        public int TotalCount { get; set; }
    }
}

namespace Common.Message.InstallmentBinMessages.BankSideValidation
{
    public class SaveInstallmentBinReq : RequestBase
    {
        public InstallmentBin InstallmentBin { get; set; }
    }

    public class SaveInstallmentBinRes : ResponseBase
    {
        public long Id { get; set; }
    }

    public class FetchInstallmentBinReq : RequestBase
    {
        public long Id { get; set; }
    }

    public class FetchInstallmentBinRes : ResponseBase
    {
        public InstallmentBin InstallmentBin { get; set; }
    }

    public class DeleteInstallmentBinReq : RequestBase
    {
        public long Id { get; set; }
    }

    public class DeleteInstallmentBinRes : ResponseBase
    {
    }
}

namespace Common.Message.TransactionRouteMessages
{
    /// <summary>
    /// In SearchRoutes, a BankId of 0 returns routes for all banks.
    /// </summary>
    public class SearchTransactionRouteReq : PagingReq
    {
        public long BankId { get; set; }
    }
}

namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// This is the base of SaveTahweelSchemeReq, so both calls carry the same identity and
    /// SecureHash fields. These field names are the ones listed in SecureHashKeys.
    /// </summary>
    public class DeleteTahweelSchemeReq
    {
        public long CubeBankId { get; set; }
        public int ChannelId { get; set; }
        public string SecureHash { get; set; }
    }

    /// <summary>
    /// The fields added here match the TahweelScheme columns written by
    /// TahweelSchemeDBHelper.SaveTahweelScheme, besides CubeBankId from the base.
    /// </summary>
    public class SaveTahweelSchemeReq : DeleteTahweelSchemeReq
    {
        public string SchemeClientId { get; set; }
        public string TahweelBankId { get; set; }
        public string TahweelSchemeId { get; set; }
        public string TahweelSchemeName { get; set; }
        public string ZMKKey { get; set; }
    }

    /// <summary>
    /// Success is a plain bool here, not SuccessEnum, because this type does not derive from
    /// ResponseBase.
    /// </summary>
    public class DeleteTahweelSchemeRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// This adds nothing, so save and delete results have the same shape.
    /// </summary>
    public class SaveTahweelSchemeRes : DeleteTahweelSchemeRes
    {
    }
}
