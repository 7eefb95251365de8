// Stand-in for Prime31's iCloud plugin class iCloudManager: the event raised when the cloud key-value store
// changes, with the list of changed keys. With no cloud here it is never raised.
using System.Collections;

public static class iCloudManager {
#pragma warning disable 67
	public static event System.Action<ArrayList> keyValueStoreDidChangeEvent;
#pragma warning restore 67
}
