/*
 * Turns resource keys into display text for the current UI culture, trying keys that are less and
 * less specific. Each static property passes a literal key to GetString and looks it up again on
 * every read. Nothing is cached, so a culture change on the calling thread takes effect at the
 * next access. GetString tries a language-and-region key, then a language-only key, then the bare
 * key in the project's resource manager. If none exists, it returns a visible placeholder, so
 * callers never receive null.
 */
namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    /// <summary>
    /// Central lookup into a resource manager
    /// </summary>
    class ResourceLookup
    {
        /// <summary>
        /// The string literal, not the property name, is what gets looked up. A literal with a typo
        /// shows the placeholder at run time instead of failing the build.
        /// </summary>
        internal static string UI_Text_CloudSync { get { return GetString("UI_Text_CloudSync"); } }
        internal static string UI_Text_AvailableNow { get { return GetString("UI_Text_AvailableNow"); } }
        internal static string UI_Text_ComingSoon { get { return GetString("UI_Text_ComingSoon"); } }
        internal static string UI_Text_GetStarted { get { return GetString("UI_Text_GetStarted"); } }
        internal static string UI_Text_SignUp { get { return GetString("UI_Text_SignUp"); } }
        internal static string UI_Text_SignIn { get { return GetString("UI_Text_SignIn"); } }
        internal static string UI_Text_SignOut { get { return GetString("UI_Text_SignOut"); } }
        /// <summary>
        /// These validation and sign-in messages resolve against the CurrentUICulture of whichever
        /// thread reads them, which may be a worker thread rather than the UI thread.
        /// </summary>
        internal static string UI_Text_EmailRequired { get { return GetString("UI_Text_EmailRequired"); } }
        internal static string UI_Text_InvalidEmail { get { return GetString("UI_Text_InvalidEmail"); } }
        internal static string UI_Text_FullnameRequired { get { return GetString("UI_Text_FullnameRequired"); } }
        internal static string UI_Text_PasswordRequired { get { return GetString("UI_Text_PasswordRequired"); } }
        internal static string UI_Text_CouldNotSignin { get { return GetString("UI_Text_CouldNotSignin"); } }
        internal static string UI_Text_IncorrectUsernamePassword { get { return GetString("UI_Text_IncorrectUsernamePassword"); } }
        internal static string UI_Text_CouldNotAccessAccount { get { return GetString("UI_Text_CouldNotAccessAccount"); } }
        internal static string UI_Text_ReadOnlyAccess { get { return GetString("UI_Text_ReadOnlyAccess"); } }
        internal static string UI_Text_SyncActive { get { return GetString("UI_Text_SyncActive"); } }
        internal static string UI_Text_LastSyncDate { get { return GetString("UI_Text_LastSyncDate"); } }
        internal static string UI_Text_SyncInactive { get { return GetString("UI_Text_SyncInactive"); } }
        internal static string UI_Text_LastSyncNever { get { return GetString("UI_Text_LastSyncNever"); } }
        /// <summary>
        /// Progress and status texts. Like every property here they never return null, so callers
        /// can concatenate or format them without checks.
        /// </summary>
        internal static string UI_Text_LoggingIn { get { return GetString("UI_Text_LoggingIn"); } }
        internal static string UI_Text_SyncError { get { return GetString("UI_Text_SyncError"); } }
        internal static string UI_Text_CheckingForNewActivities { get { return GetString("UI_Text_CheckingForNewActivities"); } }
        internal static string UI_Text_ReadingActivityProgress { get { return GetString("UI_Text_ReadingActivityProgress"); } }
        internal static string UI_Text_ProblemAddingActivity { get { return GetString("UI_Text_ProblemAddingActivity"); } }
        internal static string UI_Text_AddingNewActivityProgress { get { return GetString("UI_Text_AddingNewActivityProgress"); } }
        internal static string UI_Text_UpdatingExistingActivityProgress { get { return GetString("UI_Text_UpdatingExistingActivityProgress"); } }
        internal static string UI_Text_DeleteExistingActivityProgress { get { return GetString("UI_Text_DeleteExistingActivityProgress"); } }
        internal static string UI_Text_CategorySettingsLabel { get { return GetString("UI_Text_CategorySettingsLabel"); } }
        internal static string UI_Text_SelectSportForCategory { get { return GetString("UI_Text_SelectSportForCategory"); } }
        internal static string UI_Text_SyncWithSportTracksMobi { get { return GetString("UI_Text_SyncWithSportTracksMobi"); } }
        internal static string UI_Text_SyncProgressLabelInfo { get { return GetString("UI_Text_SyncProgressLabelInfo"); } }
        internal static string UI_Text_SyncProgressStartSync { get { return GetString("UI_Text_SyncProgressStartSync"); } }
        internal static string UI_Text_SyncCompleted { get { return GetString("UI_Text_SyncCompleted"); } }
        /// <summary>
        /// LogbookService passes this text to string.Format with a short date as the only argument.
        /// If the key is missing, the placeholder has no format item and comes back unchanged.
        /// </summary>
        internal static string UI_Text_AlreadyLinked { get { return GetString("UI_Text_AlreadyLinked"); } }
        internal static string UI_Text_Licensing_Error_SyncNotAvailable { get { return GetString("UI_Text_Licensing_Error_SyncNotAvailable"); } }
        internal static string UI_Text_CouldNotSignup { get { return GetString("UI_Text_CouldNotSignup"); } }
        internal static string UI_Text_SignupSuccessful { get { return GetString("UI_Text_SignupSuccessful"); } }
        internal static string UI_Text_SignupError_EmailExists { get { return GetString("UI_Text_SignupError_EmailExists"); } }
        internal static string UI_Text_SignupError_InvalidLicense { get { return GetString("UI_Text_SignupError_InvalidLicense"); } }
        internal static string UI_Text_SignupError_AccountMaxExceeded { get { return GetString("UI_Text_SignupError_AccountMaxExceeded"); } }
        internal static string UI_Text_NoThanks { get { return GetString("UI_Text_NoThanks"); } }
        internal static string UI_Text_OhNo { get { return GetString("UI_Text_OhNo"); } }
        internal static string UI_Text_SubscriptionExpired { get { return GetString("UI_Text_SubscriptionExpired"); } }
        internal static string UI_Text_RenewSubscription { get { return GetString("UI_Text_RenewSubscription"); } }
        internal static string UI_Text_AddingNewEquipmentProgress { get { return GetString("UI_Text_AddingNewEquipmentProgress"); } }
        internal static string UI_Text_ProblemAddingEquipment { get { return GetString("UI_Text_ProblemAddingEquipment"); } }
        internal static string UI_Text_UpdatingExistingEquipmentProgress { get { return GetString("UI_Text_UpdatingExistingEquipmentProgress"); } }
        internal static string UI_Text_DeleteExistingEquipmentProgress { get { return GetString("UI_Text_DeleteExistingEquipmentProgress"); } }
        internal static string UI_Text_CheckingForNewEquipment { get { return GetString("UI_Text_CheckingForNewEquipment"); } }
        /// <summary>
        /// Dialog caption and label keys are built as dialog, control and property names joined by
        /// underscores. GetString still adds the culture prefix in front of the whole key.
        /// </summary>
        internal static string Page_GetStarted_accessAnywhereLabel_Text { get { return GetString("Page_GetStarted_accessAnywhereLabel_Text"); } }
        internal static string ConnectDialog_Title { get { return GetString("ConnectDialog_Title"); } }
        internal static string ConnectDialog_titleLabel_Text { get { return GetString("ConnectDialog_titleLabel_Text"); } }
        internal static string ConnectDialog_signupLabel_Text { get { return GetString("ConnectDialog_signupLabel_Text"); } }
        internal static string ConnectDialog_signinLabel_Text { get { return GetString("ConnectDialog_signinLabel_Text"); } }
        internal static string ConnectDialog_emailLabel_Text { get { return GetString("ConnectDialog_emailLabel_Text"); } }
        internal static string ConnectDialog_fullnameLabel_Text { get { return GetString("ConnectDialog_fullnameLabel_Text"); } }
        internal static string ConnectDialog_passwordLabel_Text { get { return GetString("ConnectDialog_passwordLabel_Text"); } }
        internal static string ConnectDialog_modeSignupLink_Text { get { return GetString("ConnectDialog_modeSignupLink_Text"); } }
        internal static string ConnectDialog_modeSigninLink_Text { get { return GetString("ConnectDialog_modeSigninLink_Text"); } }
        internal static string SyncProgressDialog_Title { get { return GetString("SyncProgressDialog_Title"); } }
        internal static string SelectSportDialog_Title { get { return GetString("SelectSportDialog_Title"); } }
        internal static string SyncSettingsWizard_Title { get { return GetString("SyncSettingsWizard_Title"); } }
        internal static string Text_FinishSyncLater { get { return GetString("Text_FinishSyncLater"); } }
        /// <summary>
        /// Each read repeats up to three resource manager searches. Reading these names many times
        /// in a loop repeats that work each time.
        /// </summary>
        internal static string Category_Name_Running { get { return GetString("Category_Name_Running"); } }
        internal static string Category_Name_Cycling { get { return GetString("Category_Name_Cycling"); } }
        internal static string Category_Name_Swimming { get { return GetString("Category_Name_Swimming"); } }
        internal static string Category_Name_Walking { get { return GetString("Category_Name_Walking"); } }
        internal static string Category_Name_Hiking { get { return GetString("Category_Name_Hiking"); } }
        internal static string Category_Name_Skiing { get { return GetString("Category_Name_Skiing"); } }
        internal static string Category_Name_Rowing { get { return GetString("Category_Name_Rowing"); } }
        internal static string Category_Name_Skating { get { return GetString("Category_Name_Skating"); } }
        internal static string Category_Name_Other { get { return GetString("Category_Name_Other"); } }
        internal static string Category_Name_Strength { get { return GetString("Category_Name_Strength"); } }
        internal static string Category_Name_Weight { get { return GetString("Category_Name_Weight"); } }
        internal static string Text_Sport { get { return GetString("Text_Sport"); } }
        internal static string Text_Sharing { get { return GetString("Text_Sharing"); } }
        internal static string Text_CloudSyncOptions { get { return GetString("Text_CloudSyncOptions"); } }
        
        /// <summary>
        /// Worked example: for culture "de-AT" and key "UI_Text_SignIn", the keys tried are
        /// "de_AT_UI_Text_SignIn", "de_UI_Text_SignIn", then "UI_Text_SignIn". If none exists, the
        /// result is "[MISSING: UI_Text_SignIn]".
        /// </summary>
        internal static string GetString(string resourceId)
        {
            // Split always yields at least one element. The invariant culture's empty name gives
            // [""], and a three-part name such as "zh-Hans-CN" uses only its first two parts.
            string[] names = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Split('-');
            string s = null;
            // Only culture names with at least two parts get the most specific lookup.
            if (names.Length > 1)
                s = Properties.Resources.ResourceManager.GetString(names[0] + "_" + names[1] + "_" + resourceId);
            // This is always true after Split. For the invariant culture it tries "_" followed by
            // the key before the bare key.
            if (s == null && names.Length > 0)
                s = Properties.Resources.ResourceManager.GetString(names[0] + "_" + resourceId);
            if (s == null)
                s = Properties.Resources.ResourceManager.GetString(resourceId);
            // The placeholder makes a missing entry visible in the UI, instead of throwing or
            // showing a blank.
            if (s == null)
                s = "[MISSING: " + resourceId + "]";
            return s;
        }
    }
}
