/*
 * Carries the result of a database-sharing step: an outcome code plus a computer name, a password
 * and an error message.
 */
using Almevo.DiabetesCare.Commons.Enums;

namespace Almevo.DiabetesCare.Commons.Entities
{
    public class SharingDatabaseResult
    {
        public JoiningDatabaseResult OperationResult { get; set; }
        public string ComputerName { get; set; }
        public string Password { get; set; }
        public string ErrorMessage { get; set; }

    }
}
