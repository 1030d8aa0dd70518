/*
 * Searches installment BIN routes for a request and, when asked, builds a CSV export of the
 * results. The search runs on a background task. A normal search waits for that task to finish. An
 * export request returns at once with success set, while the task fills the response and calls
 * CallGetAndSaveExportFile.
 */
using Common.Constants.Resources;
using Common.Message.InstallmentBinMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.BankManagement
{
    public class SearchInstallmentBin : SearchInstallmentBin<SearchInstallmentBinReq, SearchInstallmentBinRes>
    {

    }

    public class SearchInstallmentBin<T, R> : TransformOperationBase<T, R>
         where T : SearchInstallmentBinReq, new()
        where R : SearchInstallmentBinRes, new()
    {

        /// <summary>
        /// Name returned to the base operation as the report file name.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "InstallmentBinReport";
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task getInstallmentBin = Task.Run(() =>
            {
                //GetAllInstallmentBin
                int totalResult = 0;
                responseParameter.InstallmentBin = InstallmentBinDBHelper.SearchInstallmentBins(requestParameter);
                // Every row carries the overall match count, so it is read from the first row, and
                // an empty result leaves TotalCount at 0.
                if (responseParameter.InstallmentBin.Count > 0)
                {
                    totalResult = responseParameter.InstallmentBin.First().TotalCount;
                }
                responseParameter.TotalCount = totalResult;
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
                //END GetAllInstallmentBin
            });

            // For exports the task is not awaited, so Success is set before the search or the
            // export has finished.
            if (!requestParameter.IsForExport)
            {
                getInstallmentBin.Wait();
            }
            responseParameter.Success= SuccessEnum.Yes;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Each row becomes id, bank code, bank name and BIN, and the text fields pass through
            // UnicodeSpecialCharacters before they are joined with commas.
            var lst = from b in responseParameter.InstallmentBin
                      select new
                      {
                          Route_ID = b.Id,
                          Bank_Code = b.BankCode.UnicodeSpecialCharacters(),
                          bank_Name = b.BankName.UnicodeSpecialCharacters(),
                          Bin = b.Bin.UnicodeSpecialCharacters()
                      };

            StringBuilder sb = new StringBuilder();
            // The header line is always written, so an empty result still yields a one-line CSV.
            sb.AppendLine("Route_ID" + "," + "Bank_Code" + "," + "bank_Name" + "," + "Bin");
            if (lst.Any())
            {
                if (lst.ToList().Count > 0)
                {
                    foreach (var item in lst)
                    {
                        sb.AppendLine(item.Route_ID + "," + item.Bank_Code + "," + item.bank_Name + "," + item.Bin);
                    }
                }
            }
            return sb;
        }
    }
}
