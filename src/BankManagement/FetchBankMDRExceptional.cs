/*
 * Returns bank MDR exceptional entries on the response as a list: either one entry looked up by
 * its Id, or the entries filtered by rules and MDR template.
 */
using Common.DbPropertyLayer;
using Common.Message;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System.Collections.Generic;

namespace SOLRANEX.BankManagement
{
    public class FetchBankMDRExceptional : FetchBankMDRExceptional<FetchBankMDRExceptionalReq, FetchBankMDRExceptionalRes>
    {
    }
    public class FetchBankMDRExceptional<T, R> : TransformOperationBase<T, R>
        where T : FetchBankMDRExceptionalReq, new()
        where R : FetchBankMDRExceptionalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.BankMDRExceptional = new List<BankMDRExceptional>();
            // Any Id of zero or below selects the filter lookup. For example, Id 7 yields a
            // one-item list, while Id 0 searches by MDRExpRules and MDRTemplateId.
            if (requestParameter.BankMDRExceptionalId > 0)
            {
                responseParameter.BankMDRExceptional.Add(BankMDRExceptionalDBHelper.GetBankMDRExceptional(requestParameter.BankMDRExceptionalId));
            }
            else
            {
                // Replaces the empty list created above with the helper's result.
                responseParameter.BankMDRExceptional = BankMDRExceptionalDBHelper
                .GetBankMDRExceptional(requestParameter.MDRExpRules, requestParameter.MDRTemplateId);
            }
            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
