/*
 * Returns every bank from BankDBHelper.GetAllBanks in the response and flags it successful. The
 * validate, before and after hooks only call the base operation, so no request field changes the
 * result.
 */
using Common.Constants.Resources;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Core.Exceptions.BussinessExceptions;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    /// <summary>
    /// Binds the generic operation to the concrete request and response message types.
    /// </summary>
    public class FetchAllBank : FetchAllBank<FetchAllBankReq, FetchAllBankRes>
    {
    }

    public class FetchAllBank<T, R> : TransformOperationBase<T, R>
        where T : FetchAllBankReq, new()
        where R : FetchAllBankRes, new()
    {

        protected override void ValidateRequest(T requestParameter)
        {
            base.ValidateRequest(requestParameter);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            base.BeforeExecute(requestParameter, responseParameter);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The whole list is returned, with no paging or filtering.
            responseParameter.Banks = BankDBHelper.GetAllBanks();
            responseParameter.Success =SuccessEnum.Yes;
        }

        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            base.AfterExecute(requestParameter, responseParameter);
        }
    }
}
