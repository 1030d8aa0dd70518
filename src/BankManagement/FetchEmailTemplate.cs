/*
 * Returns a bank's name and its eight email templates, read from system configuration parameters
 * scoped to that bank. The templates are a subject and a body for each of user creation, password
 * reset, order request and order payment. The bank is looked up first, and its Id is then used as
 * the scope for every configuration read.
 */
using Common.Constants;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.BankManagement
{
    public class FetchEmailTemplate : FetchEmailTemplate<FetchEmailTemplateReq, FetchEmailTemplateRes>
    {
    }

    public class FetchEmailTemplate<T, R> : TransformOperationBase<T, R>
    where T : FetchEmailTemplateReq, new()
    where R : FetchEmailTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var bank = BankDBHelper.GetBank(requestParameter.BankId);
            // When no bank matches, nothing is filled in and Success is not assigned, so the
            // response keeps whatever default it was constructed with.
            if (bank != null)
            {
                responseParameter.BankName = bank.Name;
                // Read Email Template from DB Configuration
                responseParameter.UserCreationSubjectEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSubjectEmailTemplate, bank.Id);
                responseParameter.UserCreationBodyEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationBodyEmailTemplate, bank.Id);
                responseParameter.UserResetPasswordSubjectEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordSubjectEmailTemplate, bank.Id);
                responseParameter.UserResetPasswordBodyEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordBodyEmailTemplate, bank.Id);
                responseParameter.OrderRequestSubjectEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OrderRequestSubjectEmailTemplate, bank.Id);
                responseParameter.OrderRequestBodyEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OrderRequestBodyEmailTemplate, bank.Id);
                responseParameter.OrderPaymentSubjectEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OrderPaymentSubjectEmailTemplate, bank.Id);
                responseParameter.OrderPaymentBodyEmailTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OrderPaymentBodyEmailTemplate, bank.Id);

                // Success is set only after all eight reads finish. An exception from any read
                // leaves it unset.
                responseParameter.Success = SuccessEnum.Successful;

            }
        }
    }
}
