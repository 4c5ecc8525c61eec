/*
 * Models the outcome of binding a project to the cloud. BindProjectStatus records whether binding
 * happened and which exceptions occurred. CloudControllerBindException marks a failure with a
 * BindProjectErrorCodes value and can wrap the exception underneath it.
 */
using System;
using System.Collections.Generic;

namespace TELTATRO.CloudKit
{
    public class BindProjectStatus
    {
        /// <summary>
        /// Being nullable, this can stay unset, which is a separate state from false.
        /// </summary>
        public bool? WasBound { get; set; }

        public Exception Error { get; set; }

        public List<Exception> Errors { get; set; }
    }

    public class CloudControllerBindException : Exception
    {
        public BindProjectErrorCodes ErrorCode { get; set; }

        /// <summary>
        /// ErrorCode keeps its default here, which is None because None is the enum's zero member.
        /// </summary>
        public CloudControllerBindException() { }
        public CloudControllerBindException(string message, BindProjectErrorCodes errorCode) : base(message) 
        { 
            ErrorCode = errorCode;
        }
        public CloudControllerBindException(string message, BindProjectErrorCodes errorCode, Exception inner) : base(message, inner)
        {
            ErrorCode = errorCode;
        }
    }
}
