namespace evbenia.network
{
	/// <summary>
	/// Results of the offline-to-online profile selection dialog; any other value counts as a cancel.
	/// </summary>
	public enum O2ODialogSelectProfile
	{
		O2O_DIALOG_SELECT_PROFILE_RESULT_CANCEL = 0,
		O2O_DIALOG_SELECT_PROFILE_RESULT_LOCAL = 1,
		O2O_DIALOG_SELECT_PROFILE_RESULT_SOCIAL = 2
	}
}
