/*
 * Looks up one bank and gathers the settings a caller needs with it into a single response. The
 * bank is found by id, code or name. The SMS template parameter is always fetched. Hosts, app
 * names, currency, scheme, cached configuration, transfer file and on-us bins are loaded only once
 * a bank with a positive id is found. The response is marked successful whether or not a bank
 * matched.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Linq;

namespace SOLRANEX.BankManagement
{
    /// <summary>
    /// Binds the generic operation to the concrete bank request and response messages.
    /// </summary>
    public class FetchBank : FetchBank<FetchBankReq, FetchBankRes>
    {
    }

    public class FetchBank<T, R> : TransformOperationBase<T, R>
        where T : FetchBankReq, new()
        where R : FetchBankRes, new()
    {

        protected override void Execute(T requestParameter, R responseParameter)
        {
            //Fetchbank
            if (requestParameter.BankId > 0)
            {
                // A positive BankId takes precedence, and code and name are used only when it is
                // zero or negative.
                responseParameter.Bank = BankDBHelper.GetBank(requestParameter.BankId);
            }
            else
            {
                // A non-blank BankCode beats BankName, so BankName is used only when both the id
                // and the code are absent.
                if (!string.IsNullOrWhiteSpace(requestParameter.BankCode))
                    responseParameter.Bank = BankDBHelper.GetBankByCode(requestParameter.BankCode);
                else
                    responseParameter.Bank = BankDBHelper.GetBankByName(requestParameter.BankName);
            }
            //fetch SMSTemplate
            ConfParameter confParam = ConfParamDBHelper.GetConfParameterByParamKey(requestParameter.BankId, requestParameter.TransactionType.ToEnum<TransactionTypeEnum>() == TransactionTypeEnum.Sell ? ConfParameterConstants.TransactionSMSTemplate : ConfParameterConstants.TransactionSMSTemplateVoid);
            // A Sell transaction reads the sale template key and any other type reads the void
            // key. When no row exists, a ConfParameter is built in memory under the sale key, with
            // its value taken from system configuration, so SMSTemplate is never null.
            if (confParam == null)
            {
                confParam = new ConfParameter();
                confParam.BankId = requestParameter.BankId;
                confParam.ParamKey = ConfParameterConstants.TransactionSMSTemplate;
                confParam.ParamValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TransactionSMSTemplate, requestParameter.BankId);
            }
            responseParameter.SMSTemplate = confParam;

            //END fetchSMSTemplate

            //Only fetch if the bank is found otherwise response bank can be null
            if (responseParameter.Bank != null && responseParameter.Bank.Id > 0)
            {
                responseParameter.BankHostList = BankHostsDBHelper.GetBankHostByBankId(responseParameter.Bank.Id);
                // Outside the Dev environment the full host list is loaded as well, and in Dev
                // BankHostAllList is left unset.
                if (SOLRANEX_App_GlobalResources.EnvironmentName != EnvironmentName.Dev.ToString())
                {
                    responseParameter.BankHostAllList = BankHostsDBHelper.GetAllBankHostByBankId(responseParameter.Bank.Id);
                }
                responseParameter.MerchantAppName = SysConfigurationManager.GetMerchantAppName(responseParameter.Bank.Id).ParamValue;
                ConfParameter defaultCurrency = SysConfigurationManager.GetDefaultCurrency(responseParameter.Bank.Id);
                if (defaultCurrency != null)
                {
                    responseParameter.DefaultCurrencyCode = defaultCurrency.ParamValue;
                }
                // Takes the first bank parameter whose key is LinkedAppName, and LinkedAppName
                // stays unset if there is none.
                ConfParameter linkedAppName = SysConfigurationManager.GetConfParametersByBank(responseParameter.Bank.Id).Where(x => x.ParamKey == ConfParameterConstants.LinkedAppName).FirstOrDefault();
                if (linkedAppName != null)
                {
                    responseParameter.LinkedAppName = linkedAppName.ParamValue;
                }
                responseParameter.IsMDRExceptional = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsMDRExceptional, responseParameter.Bank.Id);
                TahweelScheme bankTahweelScheme = TahweelSchemeDBHelper.GetTahweelSchemeByBankId(responseParameter.Bank.Id);
                if (bankTahweelScheme != null && bankTahweelScheme.Id > 0)
                    responseParameter.BankTahweelScheme = bankTahweelScheme;
                // Read through the shared CacheManager rather than a DB helper, and like the
                // scheme above it is attached only when it has a positive id.
                BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(responseParameter.Bank.Id);
                if (bankConfiguration != null && bankConfiguration.Id > 0)
                    responseParameter.BankConfiguration = bankConfiguration;
                DataTransferFile dataTransferFileObj = DataTransferFileDbHelper.GetDataTransferFileByBankId(responseParameter.Bank.Id);
                if (dataTransferFileObj != null)
                {
                    // The stored SFTP password is decrypted with RC4DataEncryption before it is
                    // returned, and blank values are passed through untouched.
                    if (!string.IsNullOrWhiteSpace(dataTransferFileObj.SftpPassword))
                    {
                        dataTransferFileObj.SftpPassword = RC4DataEncryption.DecryptData(dataTransferFileObj.SftpPassword);
                    }
                    responseParameter.DataTransferFile = dataTransferFileObj;
                }
                responseParameter.BankOnusBinList = BankBinOnusDBHelper.GetBankOnusBinByBankId(responseParameter.Bank.Id);
            }
            responseParameter.Success = SuccessEnum.Yes;
        }
    }
}
