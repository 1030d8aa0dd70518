/*
 * Saves a bank MDR template, then one MDR template per channel linked to it, then the exceptional
 * entries linked to the matching channel template. Ids flow downward: the saved bank template Id
 * is stamped on each channel template. Each channel template's new Id is kept per channel so that
 * exceptional entries can point at it. Editing an existing template may not change its terminal
 * type.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SaveBankMDRTemplate : SaveBankMDRTemplate<SaveBankMDRTemplateReq, SaveBankMDRTemplateRes>
    {
    }
    public class SaveBankMDRTemplate<T, R> : TransformOperationBase<T, R>
    where T : SaveBankMDRTemplateReq, new()
    where R : SaveBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // An Id above zero means an update. The stored record is read to compare terminal
            // types, and if no record is found the check is skipped.
            if (requestParameter.BankMDRTemplate.Id > 0)
            {
                var bankMDRTemplate = BankMDRTemplateDBHelper.
                    GetBankMDRTemplate(requestParameter.BankMDRTemplate.Id, requestParameter.BankMDRTemplate.BankId);

                if (bankMDRTemplate != null && bankMDRTemplate.TerminalTypeId != requestParameter.BankMDRTemplate.TerminalTypeId)
                {
                    throw new SOLRANEXBusinessException("Terminal type is changed.");
                }
            }

            if ((requestParameter.BankMDRTemplate != null) &&
                (requestParameter.MDRTemplate != null))
            {
                var resId = BankMDRTemplateDBHelper.SaveBankMDRTemplate(requestParameter.BankMDRTemplate);
                var id = 0L;
                var posMDRTemplateId = 0L;
                var ecommerceMDRTemplateId = 0L;
                var microAppMDRTemplateId = 0L;
                var gatewayMDRTemplateId = 0L;

                // Each template's new Id is recorded in the variable for its channel. If two
                // templates share a channel, the later one's Id wins.
                foreach (var item in requestParameter.MDRTemplate)
                {
                    item.BankMDRTemplateId = resId;
                    id = MDRTemplateDBHelper.SaveMDRTemplate(item);
                    // Ecommerce channel Ids go to gatewayMDRTemplateId and Web channel Ids go to
                    // ecommerceMDRTemplateId. The exceptional-entry lookup below reads them back
                    // with the same pairing.
                    switch (item.ChanelId)
                    {
                        case (long)ChanelsEnum.Ecommerce:
                            gatewayMDRTemplateId = id;
                            break;
                        case (long)ChanelsEnum.Web:
                            ecommerceMDRTemplateId = id;
                            break;
                        case (long)ChanelsEnum.Pos:
                            posMDRTemplateId = id;
                            break;
                        case (long)ChanelsEnum.MicroApp:
                            microAppMDRTemplateId = id;
                            break;

                    }
                }

                if (requestParameter.BankMDRExceptional != null)
                {
                    foreach (var item in requestParameter.BankMDRExceptional)
                    {
                        // A channel with no saved template in this request, or a channel outside
                        // these four, gets MDRTemplateId 0.
                        item.MDRTemplateId = item.ChanelId == (long)ChanelsEnum.Web ? ecommerceMDRTemplateId :
                                             item.ChanelId == (long)ChanelsEnum.Ecommerce ? gatewayMDRTemplateId :
                                             item.ChanelId == (long)ChanelsEnum.MicroApp ? microAppMDRTemplateId :
                                             item.ChanelId == (long)ChanelsEnum.Pos ? posMDRTemplateId : 0;
                        BankMDRExceptionalDBHelper.SaveBankMDRExceptional(item);
                    }
                }
                responseParameter.Success = SuccessEnum.Successful;
            }
            else
            {
                // Unless both the bank template and the channel templates are present, nothing is
                // saved and the response reports failure.
                responseParameter.Success = SuccessEnum.Failed;
            }
        }
    }
}
