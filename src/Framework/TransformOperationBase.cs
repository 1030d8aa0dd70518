/*
 * Defines the base for every operation: Transform creates a fresh response and runs
 * ValidateRequest, BeforeExecute, Execute and AfterExecute in that order. A SOLRANEX business or
 * system exception from any step stops the rest and marks the response failed with that one
 * message; any other exception leaves Transform. Subclasses supply Execute and may override the
 * hooks and the export-file members. The same file declares SuccessEnum and the request, response
 * and paging bases.
 */
using Common.Constants.Resources;
using Common.Exceptions;
using Framework.Core;
using Framework.Definitions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Framework.Core
{
    public abstract class TransformOperationBase<T, R>
        where T : RequestBase, new()
        where R : ResponseBase, new()
    {
        public virtual string ReportFileName { get { return GetType().Name; } }
        public virtual bool IsApplyUnicode { get { return true; } }
        protected int CubePwmsChannelId { get { return SOLRANEX_App_GlobalResources.CubePwmsChannelId; } }
        protected string CubePwmsSecretKey { get { return SOLRANEX_App_GlobalResources.CubePwmsSecretKey; } }

        public R Transform(T requestParameter)
        {
            // Success starts at 0, which is Failed, so a response stays Failed unless a step sets
            // it.
            R responseParameter = new R();
            try
            {
                ValidateRequest(requestParameter);
                BeforeExecute(requestParameter, responseParameter);
                Execute(requestParameter, responseParameter);
                AfterExecute(requestParameter, responseParameter);
            }
            catch (SOLRANEXBusinessException ex)
            {
                // Errors is replaced, not appended to. Anything earlier steps put in the response
                // is kept.
                Fail(responseParameter, ex);
            }
            catch (SOLRANEXSystemException ex)
            {
                Fail(responseParameter, ex);
            }
            return responseParameter;
        }

        private static void Fail(R responseParameter, Exception ex)
        {
            responseParameter.Success = SuccessEnum.Failed;
            responseParameter.Errors = new List<string> { ex.Message };
        }

        protected virtual void ValidateRequest(T requestParameter) { }
        protected virtual void BeforeExecute(T requestParameter, R responseParameter) { }
        protected abstract void Execute(T requestParameter, R responseParameter);
        protected virtual void AfterExecute(T requestParameter, R responseParameter) { }

        public virtual StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            return new StringBuilder();
        }

        public void CallGetAndSaveExportFile(T requestParameter, R responseParameter)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SOLRANEX_App_GlobalResources.ExportFolder);
            Directory.CreateDirectory(folder);
            // The "yyyyMMddHHmmssfff" stamp adds 17 digits down to milliseconds after
            // ReportFileName, which defaults to the subclass's type name.
            string path = Path.Combine(folder, ReportFileName + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".csv");
            // IsApplyUnicode defaults to true, which writes UTF-16 little-endian; otherwise the
            // file is UTF-8.
            File.WriteAllText(path, GetExportFile(requestParameter, responseParameter).ToString(), IsApplyUnicode ? Encoding.Unicode : Encoding.UTF8);
        }
    }

    public enum SuccessEnum
    {
        Failed = 0,
        /// <summary>
        /// The aliases share values: Failed and Failure are 0, and Successful, Yes and Success are
        /// 1. A comparison against any alias therefore gives the same result.
        /// </summary>
        Failure = Failed,
        Successful = 1,
        Yes = Successful,
        Success = Successful
    }
}

namespace Framework.Core.Exceptions.BussinessExceptions
{
}

namespace Framework.Definitions
{
    public class RequestBase
    {
    }

    public class ResponseBase
    {
        public SuccessEnum Success { get; set; }
        public List<string> Errors { get; set; }
    }

    public class PagingReq : RequestBase
    {
        /// <summary>
        /// In the SQL helpers, DisplayStart is the OFFSET and a DisplayLength of 0 means no row
        /// limit.
        /// </summary>
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
