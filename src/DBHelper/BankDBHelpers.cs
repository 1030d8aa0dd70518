/*
 * Provides static data-access classes, one per table. Each method is a single SQL statement run
 * through Db, which opens its own connection per call. Reads map columns to properties by name,
 * and writes go through Db.Save with an explicit column list, so a property left out of that list
 * is never written. Filters follow one convention: a null string or a 0 id turns that condition
 * off. Paged searches use OFFSET @DisplayStart LIMIT NULLIF(@DisplayLength, 0); LIMIT NULL means
 * no limit in PostgreSQL, so a length of 0 returns everything from the offset. Single-row getters
 * go through Db.First and return null when nothing matches.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Common.Message.TransactionRouteMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankDBHelper
    {
        public static List<Bank> GetAllBanks()
        {
            return Db.Query<Bank>("SELECT * FROM bank ORDER BY id");
        }

        public static Bank GetBank(long id)
        {
            return Db.First<Bank>("SELECT * FROM bank WHERE id=@id", new { id });
        }

        public static Bank GetBankByCode(string code)
        {
            return Db.First<Bank>("SELECT * FROM bank WHERE code=@code", new { code });
        }

        public static Bank GetBankByName(string name)
        {
            return Db.First<Bank>("SELECT * FROM bank WHERE name=@name", new { name });
        }

        public static List<Bank> SearchBanks(SearchBankReq request)
        {
            // ILIKE makes the match case-insensitive and '%' || x || '%' makes it a substring
            // match. For example, with 57 matches, DisplayStart 50 and DisplayLength 10, this
            // returns 7 rows, each with totalcount 57.
            return Db.Query<Bank>(@"SELECT *, count(*) OVER () AS totalcount FROM bank
                WHERE (@Code IS NULL OR code ILIKE '%' || @Code || '%') AND (@Name IS NULL OR name ILIKE '%' || @Name || '%')
                ORDER BY id OFFSET @DisplayStart LIMIT NULLIF(@DisplayLength, 0)", request);
        }

        public static long SaveBank(Bank bank)
        {
            // Only existing rows get a new UpdateDate. An insert writes whatever UpdateDate the
            // entity already holds, because the column is in the list either way.
            if (bank.Id > 0)
                bank.UpdateDate = DateTime.Now;
            // Passing null as uniqueKey makes every Id-0 save a plain INSERT.
            return Db.Save("bank", bank, null, "Code", "Name", "IsActive", "UpdateDate");
        }
    }

    public static class BankConfigurationDBHelper
    {
        public static BankConfiguration GetBankConfiguration(long bankId)
        {
            return Db.First<BankConfiguration>("SELECT * FROM bankconfiguration WHERE bankid=@bankId", new { bankId });
        }

        public static long SaveBankConfiguration(BankConfiguration configuration)
        {
            // With uniqueKey "bankid", saving an Id-0 configuration for a bank that already has
            // one updates that row through ON CONFLICT (bankid). PostgreSQL needs a unique index
            // or constraint on bankid for this, and raises an error otherwise.
            return Db.Save("bankconfiguration", configuration, "bankid", "BankId", "mVisaBin", "HostRefIdForPoints",
                "Ecommerce_ICS_IsMiGS", "Pos_ICS_IsMiGS", "ISBinOnus", "DigQR_IsTahweel");
        }

        public static bool CheckmVisaBinUnique(string mVisaBin)
        {
            // The count is over all rows, including the bank's own. A bank that already holds this
            // BIN therefore gets false for it.
            return Db.First<long>("SELECT count(*) FROM bankconfiguration WHERE mvisabin=@mVisaBin", new { mVisaBin }) == 0;
        }
    }

    public static class BankHostsDBHelper
    {
        // Every host, enabled where the bank has it.
        public static List<BankHostVM> GetBankHostByBankId(long bankId)
        {
            // The bank filter sits in the ON clause, not in WHERE. Hosts the bank lacks still
            // appear with null bankhost columns and isenabled false; in WHERE the null rows would
            // be dropped and only enabled hosts returned.
            return Db.Query<BankHostVM>(@"SELECT h.hostrefid, h.hostname, h.communicationmessageformatid, bh.id, bh.bankid, bh.createdate, bh.id IS NOT NULL AS isenabled
                FROM host h LEFT JOIN bankhost bh ON bh.hostrefid = h.hostrefid AND bh.bankid = @bankId ORDER BY h.hostrefid", new { bankId });
        }

        public static List<BankHost> GetAllBankHostByBankId(long bankId)
        {
            return Db.Query<BankHost>("SELECT * FROM bankhost WHERE bankid=@bankId", new { bankId });
        }

        public static long SaveBankHost(BankHost bankHost)
        {
            return Db.Save("bankhost", bankHost, null, "BankId", "HostRefId", "CreateDate");
        }

        public static int DeleteBankHost(int hostRefId, long bankId)
        {
            // Returns the number of rows removed, which is 0 when the bank had no link to that
            // host.
            return Db.Execute("DELETE FROM bankhost WHERE hostrefid=@hostRefId AND bankid=@bankId", new { hostRefId, bankId });
        }
    }

    public static class HostsDBHelper
    {
        public static Host GetHostMasterByMessageFormat(int communicationMessageFormatId)
        {
            // When several hosts share the format, this returns the one with the lowest hostrefid.
            // It returns null when there is none.
            return Db.First<Host>("SELECT * FROM host WHERE communicationmessageformatid=@communicationMessageFormatId ORDER BY hostrefid", new { communicationMessageFormatId });
        }
    }

    public static class HostBINsDBHelper
    {
        public static List<HostBINs> SelectHostBINListByHostRefId(int hostRefId)
        {
            return Db.Query<HostBINs>("SELECT * FROM hostbins WHERE hostrefid=@hostRefId ORDER BY bin", new { hostRefId });
        }
    }

    public static class TransactionRouteDBHelper
    {
        public static List<SearchTransactionRoute> GetTransactionRoutes(string bin, long bankId, int hostRefId)
        {
            // A null bin, a bankId of 0 and a hostRefId of 0 each disable their own condition, so
            // calling with all three returns every route.
            return Db.Query<SearchTransactionRoute>(@"SELECT * FROM transactionroute
                WHERE (@bin IS NULL OR bin=@bin) AND (@bankId=0 OR bankid=@bankId) AND (@hostRefId=0 OR hostrefid=@hostRefId) ORDER BY id", new { bin, bankId, hostRefId });
        }

        public static List<SearchTransactionRoute> SearchRoutes(SearchTransactionRouteReq request)
        {
            return Db.Query<SearchTransactionRoute>("SELECT * FROM transactionroute WHERE (@BankId=0 OR bankid=@BankId) ORDER BY id OFFSET @DisplayStart LIMIT NULLIF(@DisplayLength, 0)", request);
        }

        public static long SaveTransactionRoute(TransactionRoute route)
        {
            return Db.Save("transactionroute", route, null, "BankId", "HostRefId", "Bin");
        }

        public static int DeleteTransactionRoute(long id)
        {
            return Db.Execute("DELETE FROM transactionroute WHERE id=@id", new { id });
        }
    }

    public static class ConfParamDBHelper
    {
        public static List<ConfParameter> GetAllConfParameters()
        {
            return Db.Query<ConfParameter>("SELECT * FROM confparameter ORDER BY id");
        }

        public static ConfParameter GetConfParameterByParamKey(long bankId, string paramKey)
        {
            // This is an exact bank match. Default rows with a null bankid are never returned
            // here, since bankid=@bankId is not true for NULL; the fallback to defaults is done in
            // SysConfigurationManager.
            return Db.First<ConfParameter>("SELECT * FROM confparameter WHERE bankid=@bankId AND paramkey=@paramKey", new { bankId, paramKey });
        }

        public static long SaveConfParameter(ConfParameter confParameter)
        {
            return Db.Save("confparameter", confParameter, null, "BankId", "ParamKey", "ParamValue", "IsEncrypted");
        }

        // The bank's range ("first-last") follows the highest range given so far, as long as the default one.
        public static int UpdateMerchantIdsRange(long bankId)
        {
            // Example: the default row (null bankid) is "1000-1999", giving size 1000, and another
            // bank holds "2000-2999", giving last 2999, so this bank's row becomes "3000-3999". IS
            // DISTINCT FROM leaves out only the bank's own row and keeps the NULL default, which
            // <> would drop. It updates an existing row only and returns 0 when the bank has none.
            // If no default row exists, size is NULL and so is the new value.
            return Db.Execute(@"UPDATE confparameter SET paramvalue = (r.last + 1) || '-' || (r.last + r.size)
                FROM (SELECT max(split_part(paramvalue, '-', 2)::bigint) AS last,
                    max(CASE WHEN bankid IS NULL THEN split_part(paramvalue, '-', 2)::bigint - split_part(paramvalue, '-', 1)::bigint + 1 END) AS size
                    FROM confparameter WHERE paramkey=@key AND bankid IS DISTINCT FROM @bankId) r
                WHERE bankid=@bankId AND paramkey=@key", new { bankId, key = ConfParameterConstants.MerchantIdsRange });
        }
    }

    public static class DataTransferFileDbHelper
    {
        public static List<DataTransferFile> GetAllDataTransferFiles()
        {
            return Db.Query<DataTransferFile>("SELECT * FROM datatransferfile ORDER BY id");
        }

        public static DataTransferFile GetDataTransferFileByBankId(long bankId)
        {
            return Db.First<DataTransferFile>("SELECT * FROM datatransferfile WHERE bankid=@bankId", new { bankId });
        }

        public static long SaveDataTransferFile(DataTransferFile file)
        {
            // Upserts on bankid, so each bank keeps at most one file-transfer row here, provided
            // bankid carries a unique constraint.
            return Db.Save("datatransferfile", file, "bankid", "BankId", "AutoGeneratedEnabled", "SftpUrl", "PortNumber", "SftpUserName", "SftpPassword",
                "FilePath", "BankCutOffDateTime", "SettlementType", "SVAFilePath", "DTFCutOffDateTime", "DTFFilePath",
                "ClearingFileCutOffDateTime", "ClearingFilePath", "FraudReportFilePath");
        }
    }

    public static class TahweelSchemeDBHelper
    {
        public static TahweelScheme GetTahweelSchemeByBankId(long bankId)
        {
            // The table keys schemes by cubebankid. The bankId argument is compared against that
            // column.
            return Db.First<TahweelScheme>("SELECT * FROM tahweelscheme WHERE cubebankid=@bankId", new { bankId });
        }

        public static long SaveTahweelScheme(TahweelScheme scheme)
        {
            // Upserts on cubebankid, like the configuration save.
            return Db.Save("tahweelscheme", scheme, "cubebankid", "CubeBankId", "SchemeClientId", "TahweelBankId", "TahweelSchemeId", "TahweelSchemeName", "ZMKKey");
        }

        public static int DeleteTahweelSchemeByBankId(long bankId)
        {
            // Returns the number of scheme rows deleted.
            return Db.Execute("DELETE FROM tahweelscheme WHERE cubebankid=@bankId", new { bankId });
        }
    }

    public static class BankBinOnusDBHelper
    {
        public static List<BankBinOnus> GetBankOnusBinByBankId(long bankId)
        {
            return Db.Query<BankBinOnus>("SELECT * FROM bankbinonus WHERE bankid=@bankId ORDER BY id", new { bankId });
        }

        public static long SaveBankOnusBin(BankBinOnus bin)
        {
            // This is a plain insert with no conflict handling. Saving the same BIN twice for a
            // bank adds a second row unless a table constraint rejects it.
            return Db.Save("bankbinonus", bin, null, "BankId", "Bin");
        }
    }

    public static class FeesDBHelper
    {
        public static long SaveFees(Fees fees)
        {
            return Db.Save("fees", fees, null, "BankId", "Type", "TypeValue", "Percentage", "PercentMin", "PercentMax", "FlatFee", "IsSystem");
        }
    }
}
