/*
 * Runs a search of bank MDR templates with the request's filters and returns the rows plus the
 * total match count.
 */
using Common.Constants;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.BankManagement
{
    public class SearchBankMDRTemplate : SearchBankMDRTemplate<SearchBankMDRTemplateReq, SearchBankMDRTemplateRes>
    {

    }
    public class SearchBankMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : SearchBankMDRTemplateReq, new()
        where R : SearchBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var totalCount = 0;
            responseParameter.BankMDRTemplates = BankMDRTemplateDBHelper.SearchBankMDRTemplate(requestParameter);
            // The total is read from the first row's TotalCount. An empty result leaves it at 0.
            if (responseParameter.BankMDRTemplates.Count > 0)
            {
                totalCount = responseParameter.BankMDRTemplates.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
