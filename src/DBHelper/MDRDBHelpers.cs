/*
 * Provides data access for MDR templates, their per-channel rates, exceptional MDR rules and
 * installment BINs, all through Db. The tables form a chain: bankmdrtemplate, then mdrtemplate by
 * bankmdrtemplateid, then bankmdrexceptional by mdrtemplateid. Template-scoped reads join back up
 * to bankmdrtemplate so that a non-zero bankId limits results to templates owned by that bank,
 * while 0 skips the ownership check.
 */
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Common.Message.InstallmentBinMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankMDRTemplateDBHelper
    {
        public static BankMDRTemplate GetBankMDRTemplate(long id, long bankId)
        {
            // Returns null when the template exists but belongs to a different bank than a
            // non-zero bankId.
            return Db.First<BankMDRTemplate>("SELECT * FROM bankmdrtemplate WHERE id=@id AND (@bankId=0 OR bankid=@bankId)", new { id, bankId });
        }

        public static long SaveBankMDRTemplate(BankMDRTemplate template)
        {
            return Db.Save("bankmdrtemplate", template, null, "BankId", "Name", "TerminalTypeId");
        }

        public static List<BankMDRTemplate> SearchBankMDRTemplate(SearchBankMDRTemplateReq request)
        {
            // Paging and totalcount work as in BankDBHelper.SearchBanks, counting all matches
            // before OFFSET and LIMIT.
            return Db.Query<BankMDRTemplate>(@"SELECT *, count(*) OVER () AS totalcount FROM bankmdrtemplate
                WHERE (@BankId=0 OR bankid=@BankId) AND (@Name IS NULL OR name ILIKE '%' || @Name || '%')
                ORDER BY id OFFSET @DisplayStart LIMIT NULLIF(@DisplayLength, 0)", request);
        }
    }

    public static class MDRTemplateDBHelper
    {
        public static List<MDRTemplate> GetMDRTemplateSelectByBankMDRTemplateId(long bankMDRTemplateId, long bankId)
        {
            return Db.Query<MDRTemplate>(@"SELECT m.* FROM mdrtemplate m JOIN bankmdrtemplate b ON b.id = m.bankmdrtemplateid
                WHERE b.id=@bankMDRTemplateId AND (@bankId=0 OR b.bankid=@bankId) ORDER BY m.id", new { bankMDRTemplateId, bankId });
        }

        public static long SaveMDRTemplate(MDRTemplate template)
        {
            return Db.Save("mdrtemplate", template, null, "BankMDRTemplateId", "ChanelId", "Percentage", "FlatFee");
        }
    }

    public static class BankMDRExceptionalDBHelper
    {
        public static BankMDRExceptional GetBankMDRExceptional(long id)
        {
            return Db.First<BankMDRExceptional>("SELECT * FROM bankmdrexceptional WHERE id=@id", new { id });
        }

        public static List<BankMDRExceptional> GetBankMDRExceptional(int mdrExpRules, long mdrTemplateId)
        {
            return Db.Query<BankMDRExceptional>("SELECT * FROM bankmdrexceptional WHERE mdrexprules=@mdrExpRules AND mdrtemplateid=@mdrTemplateId ORDER BY id", new { mdrExpRules, mdrTemplateId });
        }

        public static List<BankMDRExceptional> GetBankMDRExceptionalByBankMDRTemplateId(long bankMDRTemplateId, long bankId)
        {
            // It takes two joins to reach the owning bank, because exceptional rows only reference
            // their mdrtemplate.
            return Db.Query<BankMDRExceptional>(@"SELECT e.* FROM bankmdrexceptional e JOIN mdrtemplate m ON m.id = e.mdrtemplateid JOIN bankmdrtemplate b ON b.id = m.bankmdrtemplateid
                WHERE b.id=@bankMDRTemplateId AND (@bankId=0 OR b.bankid=@bankId) ORDER BY e.id", new { bankMDRTemplateId, bankId });
        }

        public static long SaveBankMDRExceptional(BankMDRExceptional exceptional)
        {
            // This is a plain insert for Id 0, with no conflict handling.
            return Db.Save("bankmdrexceptional", exceptional, null, "MDRTemplateId", "ChanelId", "MDRExpRules", "Percentage", "FlatFee");
        }
    }

    public static class InstallmentBinDBHelper
    {
        public static InstallmentBin GetInstallmentBin(long id)
        {
            return Db.First<InstallmentBin>("SELECT * FROM installmentbin WHERE id=@id", new { id });
        }

        public static List<InstallmentBin> GetInstallmentBins(string bin, long bankId)
        {
            // Neither condition can be switched off. A null bin matches nothing, because bin=NULL
            // is never true.
            return Db.Query<InstallmentBin>("SELECT * FROM installmentbin WHERE bin=@bin AND bankid=@bankId ORDER BY id", new { bin, bankId });
        }

        public static long SaveInstallmentBin(InstallmentBin bin)
        {
            return Db.Save("installmentbin", bin, null, "BankId", "Bin");
        }

        public static int DeleteInstallmentBin(long id)
        {
            return Db.Execute("DELETE FROM installmentbin WHERE id=@id", new { id });
        }

        public static List<InstallmentBin> SearchInstallmentBins(SearchInstallmentBinReq request)
        {
            // LIKE is case-sensitive and matches from the start, so "45" finds "4512" but not
            // "1452". The inner join leaves out installment BINs whose bankid has no bank row. The
            // bank's code and name come back as bankcode and bankname columns.
            return Db.Query<InstallmentBin>(@"SELECT i.*, b.code AS bankcode, b.name AS bankname, count(*) OVER () AS totalcount
                FROM installmentbin i JOIN bank b ON b.id = i.bankid
                WHERE (@Bin IS NULL OR i.bin LIKE @Bin || '%') AND (@BankId=0 OR i.bankid=@BankId)
                ORDER BY i.id OFFSET @DisplayStart LIMIT NULLIF(@DisplayLength, 0)", request);
        }
    }
}
