/*
 * Inserts or updates an installment BIN record after checking that the same BIN is not already
 * stored for the same bank under another Id. It returns the saved Id.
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

namespace SOLRANEX.BankManagement
{
    public class SaveInstallmentBin : SaveInstallmentBin<SaveInstallmentBinReq, SaveInstallmentBinRes>
    {
    }
    public class SaveInstallmentBin<T, R> : TransformOperationBase<T, R>
    where T : SaveInstallmentBinReq, new()
    where R : SaveInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var bin = requestParameter.InstallmentBin;
            var ids = InstallmentBinDBHelper.GetInstallmentBins(bin.Bin, bin.BankId);
            // Only the first match is compared. For example, saving a new BIN with Id 0 when Id 5
            // already exists throws, while resaving Id 5 passes.
            if (ids.Count > 0 && ids[0].Id != bin.Id)
            {
                throw new SOLRANEXBusinessException("This BIN already used before with this bank!");
            }
            responseParameter.Id = InstallmentBinDBHelper.SaveInstallmentBin(bin);

            responseParameter.Success = SuccessEnum.Successful;
        }
    }
}
