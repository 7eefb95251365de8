// Stand-in for the Android plugin class DisplayMetricsAndroid, which reads the device's DisplayMetrics. There
// is no Android device here, so the density reads 0 (no reading), which the scripts treat as "not known".
public static class DisplayMetricsAndroid {
	public static int DensityDPI {
		get { return 0; }
	}
}
