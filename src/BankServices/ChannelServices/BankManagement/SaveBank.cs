/*
 * Saves a bank's record and configuration as one request-handling operation, and also keeps its
 * host list, BIN routes, configuration parameters, fees and wallet scheme in step with the
 * request. The framework base drives three steps in order: ValidateRequest checks the mVisa BIN,
 * Execute does every database write inside one TransactionScope, and AfterExecute reloads the
 * configuration caches. Inside Execute, the id returned by BankDBHelper.SaveBank becomes the key
 * for every later write. A bank id of 0 on the request marks a new bank, which also gets copies of
 * the global parameters and zero-valued fee rows. A bank id above 0 marks an existing bank, whose
 * stored values are read first and compared.
 */
using System;
using Framework.Core;
using Common.Message.BankMessages;
using Common.Constants;
using Common.Exceptions;
using System.Linq;
using Framework.Manager;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using SOLRANEX.DBHelper;
using System.Transactions;
using System.Web.Hosting;
using Common.Constants.Resources;
using Common.Message.TransactionRouteMessages;
using Common.Message.IntegrationMessages.PWMS;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.BankManagement
{
    /// <summary>
    /// Request and response types are generic so derived messages can reuse the flow; they must
    /// derive from SaveBankReq and SaveBankRes and have parameterless constructors.
    /// </summary>
    public class SaveBank<T, R> : TransformOperationBase<T, R>
        where T : SaveBankReq, new()
        where R : SaveBankRes, new()
    {
        /// <summary>
        /// A blank or whitespace BIN is accepted and skips the check. A non-blank BIN must be
        /// exactly eight characters, and every one of them must be a digit. For example, "12345678"
        /// passes, while "1234567" (seven characters) and "1234567A" both throw InvalidmVisaBin
        /// before Execute runs.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            string mVisaBin = requestParameter.BankConfiguration.mVisaBin;
            if (string.IsNullOrWhiteSpace(mVisaBin))
                return;
            if (mVisaBin.Length != 8 || !mVisaBin.All(char.IsDigit))
                throw new SOLRANEXSystemException(MwServerConstants.InvalidmVisaBin);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            base.BeforeExecute(requestParameter, responseParameter);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Writes that enlist in this ambient transaction are committed only if scope.Complete
            // at the end is reached. A thrown exception, or either early return in the
            // scheme-delete branch, disposes the scope without Complete, and those writes are
            // rolled back.
            using (TransactionScope scope = new TransactionScope())
            {
                Bank bankInfo = requestParameter.Bank;
                // This stays null for a new bank. The uniqueness check further down then treats
                // any non-blank BIN on a new bank as changed and checks it.
                string oldmVisaBin = null;
                if (bankInfo.Id > 0)
                {
                    // The previous BIN is read from the cache before anything is saved, so the
                    // code can tell whether the request changes it.
                    BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(bankInfo.Id);
                    if (bankConfiguration != null)
                    {
                        oldmVisaBin = bankConfiguration.mVisaBin;
                    }
                    bool isBankHost = false;
                    // The points host reference is kept only if it names a host already linked to
                    // this bank. Otherwise it is set to null, and the configuration saved later
                    // will not point at an unlinked host.
                    if (requestParameter.BankConfiguration != null && requestParameter.BankConfiguration.HostRefIdForPoints != null)
                    {
                        var bankHostList = BankHostsDBHelper.GetAllBankHostByBankId(requestParameter.Bank.Id);
                        isBankHost = bankHostList != null && bankHostList.Any() && bankHostList.Any(s => s.HostRefId == requestParameter.BankConfiguration.HostRefIdForPoints.Value);
                        if (!isBankHost)
                        {
                            requestParameter.BankConfiguration.HostRefIdForPoints = null;
                        }
                    }

                }
                // Only in the Production environment, the host list sent by the client is replaced
                // by the bank's stored host list, and that stored list is then adjusted from the
                // MiGS flags.
                if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString())
                {
                    requestParameter.BankHostsEnabled = BankHostsDBHelper.GetBankHostByBankId(requestParameter.Bank.Id);
                    // If either the e-commerce or the POS MiGS flag is on, the ICS MiGS host and
                    // the ICS Native host are both appended as enabled. Each is appended only if a
                    // host master with that message format exists.
                    if (requestParameter.BankConfiguration.Ecommerce_ICS_IsMiGS || requestParameter.BankConfiguration.Pos_ICS_IsMiGS)
                    {
                        Host host = HostsDBHelper.GetHostMasterByMessageFormat((int)CommunicationMessageFormat.ICSMiGS);
                        if (host != null)
                        {
                            requestParameter.BankHostsEnabled.Add(new BankHostVM
                            {
                                BankId = (int)requestParameter.Bank.Id,
                                IsEnabled = true,
                                CommunicationMessageFormatId = (int)CommunicationMessageFormat.ICSMiGS,
                                CreateDate = DateTime.Now,
                                HostName = host.HostName,
                                HostRefId = host.HostRefId,
                            });
                        }
                        Host hostNative = HostsDBHelper.GetHostMasterByMessageFormat((int)CommunicationMessageFormat.ICSNative);
                        if (hostNative != null)
                        {
                            requestParameter.BankHostsEnabled.Add(new BankHostVM
                            {
                                BankId = (int)requestParameter.Bank.Id,
                                IsEnabled = true,
                                CommunicationMessageFormatId = (int)CommunicationMessageFormat.ICSNative,
                                CreateDate = DateTime.Now,
                                HostName = hostNative.HostName,
                                HostRefId = hostNative.HostRefId,
                            });
                        }
                    }
                    else if (!requestParameter.BankConfiguration.Ecommerce_ICS_IsMiGS && !requestParameter.BankConfiguration.Pos_ICS_IsMiGS)
                    {
                        if (requestParameter.BankHostsEnabled.Any(x => x.IsEnabled)) {
                            throw new SOLRANEXBusinessException("Can't disable both Ecommerce and POS on this bank. There are hosts already assigned to merchants.");
                        }
                        requestParameter.BankHostsEnabled.ForEach(t => t.IsEnabled = false);
                    }
                }

                // The returned id is the key for every later write in this method, including the
                // configuration, the hosts, the routes, the parameters, the fees and the scheme.
                responseParameter.BankId = BankDBHelper.SaveBank(bankInfo);
                if (!string.IsNullOrWhiteSpace(requestParameter.BankConfiguration.mVisaBin))
                {
                    // The uniqueness query runs only when the BIN differs from the cached one.
                    // Re-saving a bank with its existing BIN therefore does not fail against its
                    // own row.
                    if (oldmVisaBin != requestParameter.BankConfiguration.mVisaBin)
                    {
                        if (!BankConfigurationDBHelper.CheckmVisaBinUnique(requestParameter.BankConfiguration.mVisaBin))
                        {
                            // Because this throw happens inside the scope, the bank row saved just
                            // above is rolled back with it.
                            throw new SOLRANEXBusinessException(string.Format("{0} already Exist", mVisaConstants.mVisaBin));
                        }
                    }
                }
                // The configuration is saved under the id returned by SaveBank, so a new bank's
                // configuration points at the newly created row.
                requestParameter.BankConfiguration.BankId = responseParameter.BankId;
                BankConfigurationDBHelper.SaveBankConfiguration(requestParameter.BankConfiguration);


                if (responseParameter.BankId > 0)
                {
                    // Each of the next three parameters is written only when the request value is
                    // non-blank and a parameter row already exists for the bank. If either is
                    // missing, that value is not written here.
                    if (!string.IsNullOrWhiteSpace(requestParameter.MerchantAppName))
                    {
                        ConfParameter merchantAppName = SysConfigurationManager.GetMerchantAppName(requestParameter.Bank.Id);
                        if (merchantAppName != null)
                        {
                            merchantAppName.ParamValue = requestParameter.MerchantAppName;
                            ConfParamDBHelper.SaveConfParameter(merchantAppName);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(requestParameter.DefaultCurrencyCode))
                    {
                        ConfParameter defaultCurrency = SysConfigurationManager.GetDefaultCurrency(requestParameter.Bank.Id);
                        if (defaultCurrency != null)
                        {
                            defaultCurrency.ParamValue = requestParameter.DefaultCurrencyCode;
                            ConfParamDBHelper.SaveConfParameter(defaultCurrency);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(requestParameter.LinkedAppName))
                    {
                        ConfParameter linkedAppName = SysConfigurationManager.GetConfParametersByBank(requestParameter.Bank.Id)
                            .Where(x => x.ParamKey == ConfParameterConstants.LinkedAppName).FirstOrDefault();
                        if (linkedAppName != null)
                        {
                            linkedAppName.ParamValue = requestParameter.LinkedAppName;
                            ConfParamDBHelper.SaveConfParameter(linkedAppName);
                        }
                    }
                    // Host sync, first pass. The stored enabled hosts are compared with the
                    // requested enabled hosts, and only the differences are changed. For example,
                    // stored {1,2} and requested {2,3} delete host 1 and add host 3. Nothing
                    // happens when the bank has no stored host rows.
                    if (requestParameter.BankHostsEnabled != null && requestParameter.BankHostsEnabled.Count > 0)
                    {
                        List<BankHostVM> bankHosts = BankHostsDBHelper.GetBankHostByBankId(responseParameter.BankId);
                        if (bankHosts != null && bankHosts.Count > 0)
                        {
                            IEnumerable<int> bankHostPreviousList = bankHosts.Where(x => x.IsEnabled).Select(x => x.HostRefId);
                            // The list is materialized because it is walked twice: once to remove
                            // routes and once to remove the bank-host links.
                            List<int> hostRefIdToDelete = bankHostPreviousList.Except(requestParameter.BankHostsEnabled.Where(x => x.IsEnabled).Select(s => s.HostRefId)).ToList();

                            if (hostRefIdToDelete.Any())
                            {
                                // For each host being removed, every route in this list with that
                                // host reference is deleted before the bank-host link itself is
                                // deleted.
                                List<SearchTransactionRoute> transactionRoutes = TransactionRouteDBHelper.GetTransactionRoutes(null, requestParameter.Bank.Id, 0);
                                if (transactionRoutes != null)
                                {
                                    foreach (int hostRefId in hostRefIdToDelete)
                                    {
                                        IEnumerable<SearchTransactionRoute> BinRoutes = transactionRoutes.Where(x => x.HostRefId == hostRefId);

                                        foreach (var route in BinRoutes)
                                        {
                                            TransactionRouteDBHelper.DeleteTransactionRoute(route.Id);
                                        }

                                    }
                                }
                            }
                            foreach (int hostRefIdtoDeleteFromHosts in hostRefIdToDelete)
                                BankHostsDBHelper.DeleteBankHost(hostRefIdtoDeleteFromHosts, responseParameter.BankId);


                            //save new added hosts
                            IEnumerable<int> hostRefIdToAdd = requestParameter.BankHostsEnabled.Where(x => x.IsEnabled).Select(s => s.HostRefId).Except(bankHosts.Where(x => x.IsEnabled).Select(x => x.HostRefId));

                            // The display length is set to Int32.MaxValue so the search returns
                            // the bank's full route list rather than one page of it.
                            SearchTransactionRouteReq searchTrnsRoutes = new SearchTransactionRouteReq()
                            {
                                BankId = responseParameter.BankId,
                                DisplayLength = Int32.MaxValue
                            };
                            List<SearchTransactionRoute> transactionRouteList = TransactionRouteDBHelper.SearchRoutes(searchTrnsRoutes);


                            foreach (var item in hostRefIdToAdd)
                            {
                                // Each BIN configured for the added host must either be free or
                                // already routed to that same host for this bank. For example, if
                                // BIN 412345 is routed to host 7 and host 3 is being added, the
                                // whole save fails. If BIN 412345 is already routed to host 3, no
                                // duplicate route is created.
                                List<HostBINs> hostBinList = HostBINsDBHelper.SelectHostBINListByHostRefId(item);
                                foreach (var BinHost in hostBinList)
                                {
                                    if (transactionRouteList.Any(x => x.BankId == responseParameter.BankId && x.HostRefId != item && x.Bin == BinHost.BIN.ToString()))
                                    {
                                        throw new SOLRANEXBusinessException("This BIN " + BinHost.BIN.ToString() + " is already exist in transaction routes with another host");
                                    }
                                    else if (!transactionRouteList.Any(x => x.BankId == responseParameter.BankId && x.HostRefId == item && x.Bin == BinHost.BIN.ToString()))
                                    {
                                        TransactionRoute routeModel = new TransactionRoute()
                                        {
                                            BankId = responseParameter.BankId,
                                            Bin = BinHost.BIN.ToString(),
                                            HostRefId = item

                                        };
                                        TransactionRouteDBHelper.SaveTransactionRoute(routeModel);
                                    }
                                }
                                // The bank-host link is saved after that host's routes, so a BIN
                                // conflict thrown inside the loop means the link is never created.
                                BankHost bh = new BankHost();
                                bh.BankId = Convert.ToInt32(responseParameter.BankId);
                                bh.HostRefId = item;
                                bh.CreateDate = DateTime.Now;
                                BankHostsDBHelper.SaveBankHost(bh);
                            }
                        }
                    }

                    // The MDR-exception flag is stored as a string in an existing parameter row.
                    // Nothing is written if the bank has no such row.
                    ConfParameter mdrException = SysConfigurationManager.GetBankMDRExp(responseParameter.BankId);
                    if (mdrException != null)
                    {
                        mdrException.ParamValue = Convert.ToString(requestParameter.IsMDRExceptional);
                        ConfParamDBHelper.SaveConfParameter(mdrException);
                    }

                    //DataTransferFile
                    if (requestParameter.DataTransferFile != null && requestParameter.DataTransferFile.AutoGeneratedEnabled)
                    {
                        requestParameter.DataTransferFile.BankId = responseParameter.BankId;
                        if (!string.IsNullOrWhiteSpace(requestParameter.DataTransferFile.SftpPassword))
                        {
                            requestParameter.DataTransferFile.SftpPassword = RC4DataEncryption.EncryptData(requestParameter.DataTransferFile.SftpPassword);
                        }
                        DataTransferFileDbHelper.SaveDataTransferFile(requestParameter.DataTransferFile);
                    }
                    // Second host-sync pass. The bank's host rows are read again, so it compares
                    // against the stored state as left by the first pass, not against the earlier
                    // snapshot.
                    if (requestParameter.BankHostsEnabled != null && requestParameter.BankHostsEnabled.Count > 0)
                    {
                        List<BankHostVM> bankHosts = BankHostsDBHelper.GetBankHostByBankId(responseParameter.BankId);
                        if (bankHosts != null && bankHosts.Count > 0)
                        {
                            IEnumerable<int> bankHostPreviousList = bankHosts.Where(x => x.IsEnabled).Select(x => x.HostRefId);
                            IEnumerable<int> hostRefIdToDelete = bankHostPreviousList.Except(requestParameter.BankHostsEnabled.Where(x => x.IsEnabled).Select(s => s.HostRefId));
                            foreach (int hostRefIdtoDeleteFromHosts in hostRefIdToDelete)
                                BankHostsDBHelper.DeleteBankHost(hostRefIdtoDeleteFromHosts, responseParameter.BankId);

                            IEnumerable<int> hostRefIdToAdd = requestParameter.BankHostsEnabled.Where(x => x.IsEnabled).Select(s => s.HostRefId).Except(bankHosts.Where(x => x.IsEnabled).Select(x => x.HostRefId));
                            SearchTransactionRouteReq searchTrnsRoutes = new SearchTransactionRouteReq()
                            {
                                BankId = responseParameter.BankId,
                                DisplayLength = Int32.MaxValue
                            };
                            // As in the first pass, all routes are fetched in one call and the BIN
                            // checks below run in memory against this list.
                            List<SearchTransactionRoute> transactionRouteList = TransactionRouteDBHelper.SearchRoutes(searchTrnsRoutes);

                            foreach (var item in hostRefIdToAdd)
                            {
                                List<HostBINs> hostBinList = HostBINsDBHelper.SelectHostBINListByHostRefId(item);
                                foreach (var BinHost in hostBinList)
                                {
                                    if (!transactionRouteList.Any(x => x.BankId == responseParameter.BankId && x.HostRefId == item && x.Bin == BinHost.BIN.ToString()))
                                    {
                                        TransactionRoute routeModel = new TransactionRoute()
                                        {
                                            BankId = responseParameter.BankId,
                                            Bin = BinHost.BIN.ToString(),
                                            HostRefId = item

                                        };
                                        TransactionRouteDBHelper.SaveTransactionRoute(routeModel);
                                    }
                                    else if (transactionRouteList.Any(x => x.BankId == responseParameter.BankId && x.HostRefId == item && x.Bin == BinHost.BIN.ToString()))
                                    {

                                    }
                                    else if (transactionRouteList.Any(x => x.BankId == responseParameter.BankId && x.HostRefId != item && x.Bin == BinHost.BIN.ToString()))
                                    {
                                        throw new SOLRANEXBusinessException("This BIN " + BinHost.BIN.ToString() + " is already exist in transaction routes with another host");
                                    }
                                }
                                // A bank-host link is saved for each host that this pass finds
                                // requested and not yet enabled in storage.
                                BankHost bh = new BankHost();
                                bh.BankId = Convert.ToInt32(responseParameter.BankId);
                                bh.HostRefId = item;
                                bh.CreateDate = DateTime.Now;
                                BankHostsDBHelper.SaveBankHost(bh);
                            }
                        }
                    }
                }
                // Onus BINs are saved only when the configuration marks the bank as BIN-onus and
                // the list is non-empty. Each BIN is stamped with the saved bank id first. This
                // step runs whether or not the bank id is above 0.
                if (requestParameter.BankConfiguration.ISBinOnus)
                {
                    if (requestParameter.OnusBinList != null)
                    {
                        if (requestParameter.OnusBinList != null && requestParameter.OnusBinList.Any())
                        {
                            foreach (var bankBin in requestParameter.OnusBinList)
                            {
                                bankBin.BankId = responseParameter.BankId;
                                BankBinOnusDBHelper.SaveBankOnusBin(bankBin);
                            }
                        }
                    }
                }
                // New-bank setup. Every global parameter, meaning one read with a null bank, is
                // copied into a new row for this bank. MerchantAppName always takes the request
                // value. DefaultCurrencyCode takes it only in the Staging environment; elsewhere
                // the global value is copied.
                if (bankInfo.Id == 0)
                {
                    List<ConfParameter> confParameters = SysConfigurationManager.GetConfParametersByBank(null);
                    foreach (var confParam in confParameters)
                    {
                        if (confParam.ParamKey == ConfParameterConstants.MerchantAppName)
                        {
                            confParam.ParamValue = requestParameter.MerchantAppName;
                        }
                        else if (confParam.ParamKey == ConfParameterConstants.DefaultCurrencyCode)
                        {
                            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Staging.ToString())
                                confParam.ParamValue = requestParameter.DefaultCurrencyCode;
                        }
                        ConfParameter confparam = new ConfParameter()
                        {
                            BankId = responseParameter.BankId,
                            ParamKey = confParam.ParamKey,
                            ParamValue = confParam.ParamValue,
                            IsEncrypted = confParam.IsEncrypted
                        };
                        ConfParamDBHelper.SaveConfParameter(confparam);
                    }
                    ConfParamDBHelper.UpdateMerchantIdsRange(responseParameter.BankId);
                    // Two zero-valued fee templates, one system and one non-system, are reused for
                    // every fee type. Each enum value below changes TypeValue and saves both, so
                    // an enum with three values yields six fee rows.
                    Fees feesSystem = new Fees()
                    {
                        BankId = responseParameter.BankId,
                        PercentMax = 0,
                        FlatFee = 0,
                        PercentMin = 0,
                        Percentage = 0,
                        IsSystem = true
                    };
                    Fees feesCcy = new Fees()
                    {
                        BankId = responseParameter.BankId,
                        PercentMax = 0,
                        FlatFee = 0,
                        PercentMin = 0,
                        Percentage = 0,
                        IsSystem = false
                    };
                    // The Pos fee category applies to the Pos, Tahweel, mVisa, Meeza and SMS
                    // loops. It is switched to Subscription only before the last loop.
                    feesSystem.Type = feesCcy.Type = (int)DefaultFees.Pos;
                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FessPosTransactionType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }
                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FessTahweelTransactionType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }

                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FessmVisaTransactionType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }
                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FessMeezaTransactionType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }

                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FeesSMSType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }
                    feesSystem.Type = feesCcy.Type = (int)DefaultFees.Subscription;
                    foreach (var type in Enum.GetValues(typeof(FeesConstants.FessSubscriptionType)))
                    {
                        feesCcy.TypeValue = feesSystem.TypeValue = (int)type;
                        FeesDBHelper.SaveFees(feesCcy);
                        FeesDBHelper.SaveFees(feesSystem);
                    }
                }

                // A scheme object is created if the request has none, so that CubeBankId can
                // always be set and later used to delete or save by bank.
                if (requestParameter.SchemeInfo == null)
                {
                    requestParameter.SchemeInfo = new TahweelScheme();
                }
                requestParameter.SchemeInfo.CubeBankId = responseParameter.BankId;

                // Deleting the scheme first asks the remote PWMS service to delete it, with a hash
                // over the bank id and channel id made with the PWMS secret key. The local scheme
                // rows are removed only after the remote call succeeds.
                if (requestParameter.IsDeleteScheme)
                {
                    DeleteTahweelSchemeReq deleteTahwelSchemeReq = new DeleteTahweelSchemeReq();
                    deleteTahwelSchemeReq.CubeBankId = responseParameter.BankId;
                    deleteTahwelSchemeReq.ChannelId = CubePwmsChannelId;
                    Dictionary<string, string> parameter = new Dictionary<string, string>();
                    parameter.Add(SecureHashKeys.CubeBankId.ToString(), responseParameter.BankId.ToString());
                    parameter.Add(SecureHashKeys.ChannelId.ToString(), CubePwmsChannelId.ToString());
                    string message = SecureHashGenerator.ComposeData(parameter);
                    deleteTahwelSchemeReq.SecureHash = SecureHash.GenerateSecureHash(message, CubePwmsSecretKey);

                    DeleteTahweelSchemeRes deleteTahweelScheme = PWMSCommunicator.Instance.SendRequest<DeleteTahweelSchemeRes>(deleteTahwelSchemeReq, PWMSCommunicatorActions.DeleteTahweelScheme, CUBELang.NotDefined);
                    if (deleteTahweelScheme != null && deleteTahweelScheme.Success)
                    {
                        TahweelSchemeDBHelper.DeleteTahweelSchemeByBankId(requestParameter.SchemeInfo.CubeBankId);
                    }
                    else
                    {
                        // On failure, the remote message is returned when there is a response, and
                        // Success is set to Failure. Returning here skips scope.Complete, so the
                        // writes made earlier in this method that enlisted in the scope are rolled
                        // back.
                        if (deleteTahweelScheme != null)
                        {
                            responseParameter.Errors = new List<string>();
                            responseParameter.Errors.Add(deleteTahweelScheme.Message);
                            responseParameter.Success = SuccessEnum.Failure;
                            return;
                        }
                        responseParameter.Success = SuccessEnum.Failure;
                        return;
                    }
                }
                else
                {
                    // A scheme is saved only when a scheme client id is present and the
                    // configuration enables Tahweel digital QR. Otherwise this step does nothing.
                    if (requestParameter.SchemeInfo != null && requestParameter.SchemeInfo.SchemeClientId != null && requestParameter.BankConfiguration != null && requestParameter.BankConfiguration.DigQR_IsTahweel)
                    {
                        var saveTahweelSchemeReq = new SaveTahweelSchemeReq
                        {
                            CubeBankId = responseParameter.BankId,
                            SchemeClientId = requestParameter.SchemeInfo.SchemeClientId,
                            TahweelBankId = requestParameter.SchemeInfo.TahweelBankId,
                            TahweelSchemeId = requestParameter.SchemeInfo.TahweelSchemeId,
                            TahweelSchemeName = requestParameter.SchemeInfo.TahweelSchemeName,
                            ChannelId = CubePwmsChannelId,
                            ZMKKey = requestParameter.SchemeInfo.ZMKKey
                        };
                        // The hash covers exactly the bank id, the scheme client id and the
                        // channel id, composed by SecureHashGenerator and signed with the PWMS
                        // secret key. The other scheme fields are sent but are not part of the
                        // hash.
                        Dictionary<string, string> parameter = new Dictionary<string, string>();
                        parameter.Add(SecureHashKeys.CubeBankId.ToString(), responseParameter.BankId.ToString());
                        parameter.Add(SecureHashKeys.SchemeClientId.ToString(), requestParameter.SchemeInfo.SchemeClientId);
                        parameter.Add(SecureHashKeys.ChannelId.ToString(), CubePwmsChannelId.ToString());
                        string message = SecureHashGenerator.ComposeData(parameter);
                        saveTahweelSchemeReq.SecureHash = SecureHash.GenerateSecureHash(message, CubePwmsSecretKey);
                        var saveTahweelScheme = PWMSCommunicator.Instance.SendRequest<SaveTahweelSchemeRes>(saveTahweelSchemeReq, PWMSCommunicatorActions.SaveTahweelScheme, CUBELang.NotDefined);
                        if (saveTahweelScheme != null && saveTahweelScheme.Success)
                        {
                            // The scheme is stored locally only after PWMS reports success. On
                            // failure the code throws, using the remote message when it is
                            // non-blank, so the whole transaction is rolled back.
                            TahweelSchemeDBHelper.SaveTahweelScheme(requestParameter.SchemeInfo);
                        }
                        else
                        {
                            string errorMessage = "Error in saving Meeza Digital scheme.";
                            if (saveTahweelScheme != null && !string.IsNullOrWhiteSpace(saveTahweelScheme.Message))
                            {
                                errorMessage = saveTahweelScheme.Message;
                            }
                            throw new SOLRANEXBusinessException(errorMessage);
                        }
                    }
                }
                // This line is reached only when no step threw or returned early, and it marks the
                // transaction to commit when the scope is disposed.
                scope.Complete();
            }
            // Success is set after the scope is disposed, that is, after the commit attempt.
            responseParameter.Success = SuccessEnum.Success;
        }

        /// <summary>
        /// The configuration parameters are reloaded and the middleware server is re-initialized
        /// from the application path, so later lookups reflect the values Execute wrote.
        /// </summary>
        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            SysConfigurationManager.ReloadAllConfParameters();
            MWServer.Instance.InitMWServer(HostingEnvironment.ApplicationPhysicalPath);
        }
    }
}
