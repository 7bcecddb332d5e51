using System.Collections.Generic;
using System.Linq;

namespace Seedwork.DomainModel.Business
{
    /// <summary>
    /// Errors found by a validation: each error code with the arguments given for it, as text.
    /// </summary>
    public class ValidationResult
    {
        private readonly Dictionary<string, string[]> _errors = new Dictionary<string, string[]>();

        internal IDictionary<string, string[]> Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// The same code added twice keeps the arguments of both calls.
        /// </summary>
        public void AddError(string key, params object[] args)
        {
            var values = (args ?? new object[] { }).Select(a => a == null ? null : a.ToString());
            string[] previous;
            _errors[key] = _errors.TryGetValue(key, out previous) ? previous.Concat(values).ToArray() : values.ToArray();
        }

        public static ValidationResult operator +(ValidationResult left, ValidationResult right)
        {
            var result = new ValidationResult();
            foreach (var error in left.Errors.Concat(right.Errors))
            {
                result.AddError(error.Key, error.Value);
            }
            return result;
        }
    }
}
