// Stand-in for Prime31's iCloud plugin class iCloudBinding: there is no iCloud here, so it is never
// available and a sync does nothing.
public static class iCloudBinding {
	public static bool isiCloudAvailable() {
		return false;
	}

	public static void synchronize() {
	}
}
