/*
 * Loads a bank MDR template together with its channel MDR templates and exceptional entries, then
 * marks the response successful. Each of the three is read by the same BankMDRTemplateId and
 * BankId pair.
 */
using Common.Message;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchBankMDRTemplate : FetchBankMDRTemplate<FetchBankMDRTemplateReq, FetchBankMDRTemplateRes>
    {
    }
    public class FetchBankMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchBankMDRTemplateReq, new()
        where R : FetchBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // No read depends on another's result, and each result goes into its own response
            // field.
            responseParameter.BankMDRTemplate = BankMDRTemplateDBHelper
                .GetBankMDRTemplate(requestParameter.BankMDRTemplateId,
                requestParameter.BankId);

            responseParameter.MDRTemplate = MDRTemplateDBHelper
                .GetMDRTemplateSelectByBankMDRTemplateId(requestParameter.BankMDRTemplateId,
                requestParameter.BankId);

            responseParameter.BankMDRExceptional = BankMDRExceptionalDBHelper
                .GetBankMDRExceptionalByBankMDRTemplateId(requestParameter.BankMDRTemplateId,
                requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
