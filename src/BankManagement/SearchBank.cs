/*
 * Searches banks with the request's filters and returns the matching rows with a total count. When
 * export is requested, it also calls CallGetAndSaveExportFile. GetExportFile turns the bank list
 * on the response into CSV text with a fixed header.
 */
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.BankManagement
{
    public class SearchBank : SearchBank<SearchBankReq, SearchBankRes>
    {
    }
    public class SearchBank<T, R> : TransformOperationBase<T, R>
        where T : SearchBankReq, new()
        where R : SearchBankRes, new()
    {

        /// <summary>
        /// These values are supplied to the base operation: the report name and a flag that is
        /// turned off for this report.
        /// </summary>
        public override string ReportFileName { get { return "BanksReport"; } }
        public override bool IsApplyUnicode { get { return false; } }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The search and the export run in one background task. The first row's TotalCount is
            // taken as the total, and an empty result gives 0.
            var getBanks = Task.Run(() =>
            {
                var totalCount = 0;
                responseParameter.Banks = BankDBHelper.SearchBanks(requestParameter);
                if (responseParameter.Banks.Count > 0)
                {
                    totalCount = responseParameter.Banks.First().TotalCount;
                }
                responseParameter.TotalCount = totalCount;

                // For Export
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // For export the task is not waited on. Execute therefore returns and reports success
            // while the search and file generation may still be running.
            if (!requestParameter.IsForExport)
            {
                getBanks.Wait();
            }
            responseParameter.Success = SuccessEnum.Successful;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var items = from b in responseParameter.Banks
                        select new
                        {
                            Bank_Code = b.Code.UnicodeSpecialCharacters(),
                            bank_Name = b.Name.UnicodeSpecialCharacters(),
                            Active = b.IsActive,
                            Insertion_Date = b.InsertionDate.ToString(),
                            Update_Date = b.UpdateDate.ToString()
                        };
            var result = new StringBuilder();
            // The header order matches the field order of each data line. Code and name pass
            // through UnicodeSpecialCharacters, while the active flag and the dates use their
            // default ToString text.
            result.AppendLine("Bank Short Name,Bank Name,Active,Create Date,Update Date");
            if (items.Any())
            {
                if (items.ToList().Count > 0)
                {
                    foreach (var item in items)
                    {
                        result.AppendLine($"{item.Bank_Code},{item.bank_Name},{item.Active},{item.Insertion_Date},{item.Update_Date}");
                    }
                }
            }
            return result;
        }
    }
}
