using System;
using System.Collections.Generic;

namespace Seedwork.DomainModel.Business
{
    /// <summary>
    /// Carries its errors in Exception.Data, code to arguments (string to string[]), where the
    /// distributed services read them to build the business fault.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string message)
            : this(message, new Dictionary<string, string[]> { { message, new string[] { } } })
        {
        }

        public BusinessException(string message, IDictionary<string, string[]> errors)
            : base(message)
        {
            foreach (var error in errors)
            {
                Data[error.Key] = error.Value;
            }
        }
    }
}
