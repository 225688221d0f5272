namespace Tizen.Tv.App.CoBA.Components
{
	/// <summary>
	/// List that holds the current selection; NONE, the first value, is the enum default.
	/// </summary>
	public enum POS_LIST_TYPE
	{
		/// <summary>
		/// no Select List.
		/// </summary>
		POS_LIST_TYPE_NONE,
		/// <summary>
		/// Select List of Service.
		/// </summary>
		POS_LIST_TYPE_SERVICE,
		/// <summary>
		/// Select List of Device.
		/// </summary>
		POS_LIST_TYPE_DEVICE,
		/// <summary>
		/// Select List of Web.
		/// </summary>
		POS_LIST_TYPE_WEB,
		/// <summary>
		/// Select List of communication apps to install (CommunicationData).
		/// </summary>
		POS_LIST_TYPE_APP,
		/// <summary>
		/// Select List of personal apps: preinstalled, and to install (PersonalAppsDataManager).
		/// </summary>
		POS_LIST_TYPE_APPS_PRE,
		POS_LIST_TYPE_APPS
	}

	/// <summary>
	/// Kind of CP button, which decides the working app; UNKNOWN is the default, and EDIT marks the
	/// edit button rather than a device.
	/// </summary>
	public enum DEVICE_TYPE
	{
		/// <summary>
		/// CP button and the respective working app is not known.
		/// </summary>
		DEVICE_TYPE_UNKNOWN,
		/// <summary>
		/// CP button connected device.
		/// </summary>
		DEVICE_TYPE_SOURCE,
		/// <summary>
		/// CP button remote app.
		/// </summary>
		DEVICE_TYPE_APP,
		/// <summary>
		/// CP button easy connection.
		/// </summary>
		DEVICE_TYPE_EASY_CONNECTION,
		/// <summary>
		/// CP button remote pc.
		/// </summary>
		DEVICE_TYPE_REMOTEPC,
		/// <summary>
		/// CP button hwz business app.
		/// </summary>
		DEVICE_TYPE_DEX,
		/// <summary>
		/// Edit button
		/// </summary>
		DEVICE_TYPE_EDIT
	}
}
