/*
 * Reads one installment BIN record by the request's Id into the response and marks the operation
 * successful.
 */
using Common.Message;
using Common.Message.InstallmentBinMessages;
using Common.Message.InstallmentBinMessages.BankSideValidation;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchInstallmentBin : FetchInstallmentBin<FetchInstallmentBinReq, FetchInstallmentBinRes>
    {
    }

    public class FetchInstallmentBin<T, R> : TransformOperationBase<T, R>
    where T : FetchInstallmentBinReq, new()
    where R : FetchInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Success does not depend on whether a record was found; whatever the helper returns
            // is passed through as is.
            responseParameter.InstallmentBin = InstallmentBinDBHelper.GetInstallmentBin(requestParameter.Id);
            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
