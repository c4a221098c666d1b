/*
 * Carries a yes/no save decision with an optional error body and title, built by Create, whose
 * text arguments default to empty strings.
 */
#region

#endregion
namespace BoardSharedStructures.DBManagement
{
    public class CanSaveResult
    {
        public bool CanSave { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorTitle { get; set; }

        public static CanSaveResult Create(bool canSave, string msgBody = "", string msgTitle = "")
        {
            return new CanSaveResult {CanSave = canSave, ErrorMessage = msgBody, ErrorTitle = msgTitle};
        }
    }
}
