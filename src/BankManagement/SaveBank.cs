/*
 * Binds the generic SaveBank operation to the SaveBankReq request and SaveBankRes response types
 * as a concrete operation.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SaveBank : SaveBank<SaveBankReq, SaveBankRes>
    {
    }
}
