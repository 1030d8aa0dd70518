/*
 * Deletes one installment BIN record by the Id in the request and reports success. The non-generic
 * class fixes the request and response types, and the generic class holds the logic.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message;
using Common.Message.BankMessages;
using Common.Message.InstallmentBinMessages;
using Common.Message.InstallmentBinMessages.BankSideValidation;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using Common.DbPropertyLayer;
using Framework.Manager;

namespace SOLRANEX.BankManagement
{
    public class DeleteInstallmentBin : DeleteInstallmentBin<DeleteInstallmentBinReq, DeleteInstallmentBinRes>
    {
    }
    public class DeleteInstallmentBin<T, R> : TransformOperationBase<T, R>
    where T : DeleteInstallmentBinReq, new()
    where R : DeleteInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {

            // No existence check is made first. Success is set only if this call returns without
            // throwing.
            InstallmentBinDBHelper.DeleteInstallmentBin(requestParameter.Id);

            responseParameter.Success = SuccessEnum.Successful;
        }
    }

}
