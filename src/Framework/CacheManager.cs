/*
 * Keeps a process-wide cache of each bank's configuration, keyed by bank id. Entries load from the
 * database on first request and are all dropped by Reload.
 */
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using System.Collections.Concurrent;

namespace Framework.Manager
{
    public class CacheManager
    {
        public static readonly CacheManager Instance = new CacheManager();
        private ConcurrentDictionary<long, BankConfiguration> bankConfigurations = new ConcurrentDictionary<long, BankConfiguration>();

        public BankConfiguration GetBankConfiguration(long bankId)
        {
            // Under concurrent first requests, GetOrAdd may run the loader more than once. A null
            // result for a bank with no row is cached too, until Reload.
            return bankConfigurations.GetOrAdd(bankId, BankConfigurationDBHelper.GetBankConfiguration);
        }

        public void Reload()
        {
            // Replacing the dictionary lets calls already in progress finish against the old one.
            bankConfigurations = new ConcurrentDictionary<long, BankConfiguration>();
        }
    }
}
