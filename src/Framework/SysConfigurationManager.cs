/*
 * Caches the whole confparameter table in a static list that is loaded on first use and replaced
 * by ReloadAllConfParameters. Every lookup then filters that list in memory. GetConfParameterValue
 * looks for the bank's own row and falls back to rows with no bank as defaults.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Manager
{
    public static class SysConfigurationManager
    {
        private static List<ConfParameter> confParameters;

        private static List<ConfParameter> ConfParameters
        {
            // No lock is taken, so simultaneous first calls may each query the table.
            get { return confParameters ?? (confParameters = ConfParamDBHelper.GetAllConfParameters()); }
        }

        public static void ReloadAllConfParameters()
        {
            confParameters = ConfParamDBHelper.GetAllConfParameters();
        }

        // Copies, so that a caller that changes a value before saving it leaves the cache as the table is.
        public static List<ConfParameter> GetConfParametersByBank(long? bankId)
        {
            // Comparing long? values with == is true for null against null, so passing null
            // returns the default rows.
            return ConfParameters.Where(x => x.BankId == bankId).Select(x => x.Copy()).ToList();
        }

        private static ConfParameter GetBankConfParameter(string key, long bankId)
        {
            return GetConfParametersByBank(bankId).FirstOrDefault(x => x.ParamKey == key);
        }

        public static string GetConfParameterValue(string key, long bankId)
        {
            // Example: for bank 5 with no DefaultCurrencyCode row, the default row's value is
            // returned. When neither row exists, the result is null.
            ConfParameter confParameter = GetBankConfParameter(key, bankId) ?? GetConfParametersByBank(null).FirstOrDefault(x => x.ParamKey == key);
            return confParameter == null ? null : confParameter.ParamValue;
        }

        /// <summary>
        /// These three helpers do not fall back to defaults and return null when the bank has no
        /// row of its own.
        /// </summary>
        public static ConfParameter GetMerchantAppName(long bankId)
        {
            return GetBankConfParameter(ConfParameterConstants.MerchantAppName, bankId);
        }

        public static ConfParameter GetDefaultCurrency(long bankId)
        {
            return GetBankConfParameter(ConfParameterConstants.DefaultCurrencyCode, bankId);
        }

        public static ConfParameter GetBankMDRExp(long bankId)
        {
            return GetBankConfParameter(ConfParameterConstants.IsMDRExceptional, bankId);
        }
    }
}
