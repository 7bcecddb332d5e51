using System.Linq;

namespace Seedwork.DomainModel.Business
{
    public static class BusinessExtension
    {
        /// <summary>
        /// A null source throws a BusinessException holding the code with the given arguments,
        /// for example "DATA_NOT_FOUND" with "Member" and the id.
        /// </summary>
        public static void ThrowBusinessExceptionIfNull<T>(this T source, string code, params object[] args) where T : class
        {
            if (source == null)
            {
                var result = new ValidationResult();
                result.AddError(code, args);
                result.ThrowBusinessExceptionIfError();
            }
        }

        public static void ThrowBusinessExceptionIfError(this ValidationResult source)
        {
            if (source.Errors.Any())
            {
                throw new BusinessException(string.Join(", ", source.Errors.Keys), source.Errors);
            }
        }
    }
}
