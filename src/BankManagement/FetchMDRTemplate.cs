/*
 * Returns the channel MDR templates attached to one bank MDR template and marks the response
 * successful. It uses the same helper query as the fuller bank template fetch.
 */
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchMDRTemplate : FetchMDRTemplate<FetchMDRTemplateReq, FetchMDRTemplateRes>
    {
    }
    public class FetchMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchMDRTemplateReq, new()
        where R : FetchMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The lookup is scoped by both BankMDRTemplateId and BankId from the request.
            responseParameter.MDRTemplate = MDRTemplateDBHelper
                .GetMDRTemplateSelectByBankMDRTemplateId(requestParameter.BankMDRTemplateId,
                requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
