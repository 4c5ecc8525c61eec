/*
 * Carries an operation's errors; success means Errors is null or empty.
 */
namespace TELTATRO.CloudKit
{
    using System.Collections.Generic;
    using System.Linq;

    public class MadCloudResult
    {
        private IEnumerable<string> _errors;

        public bool Succeeded => this.Errors == null || !this.Errors.Any();

        public IEnumerable<string> Errors
        {
            get { return this._errors; }
            set { this._errors = value ?? new List<string>(); }
        }

        public MadCloudResult()
        {
        }

        public MadCloudResult(IEnumerable<string> errors)
        {
            // Enumerates the input at most once; a null or empty input leaves Errors null, which
            // Succeeded also treats as success.
            string[] errorArray = errors as string[] ?? errors?.ToArray();
            if (errors == null || !errorArray.Any()) return;
            this.Errors = errorArray;
        }

        public MadCloudResult(string error, string lastCompilerError = null)
        {
            // A null error still becomes an entry, so Succeeded is false.
            this.Errors = lastCompilerError == null
                ? new[] { error }
                : new[] { error, lastCompilerError };
        }
    }
}
