// Stand-in for the Perlin noise helper: repeatable 1-D gradient noise, smooth, about -1..1.
public class Perlin {
	int[] perm = new int[512];
	float[] grad = new float[256];

	public Perlin() {
		System.Random random = new System.Random(1);
		for (int i = 0; i < 256; i++) {
			perm[i] = i;
			grad[i] = (float)random.NextDouble() * 2f - 1f;
		}
		for (int i = 255; i > 0; i--) {
			int j = random.Next(i + 1);
			int k = perm[i]; perm[i] = perm[j]; perm[j] = k;
		}
		for (int i = 0; i < 256; i++) perm[256 + i] = perm[i];
	}

	public float Noise(float x) {
		int cell = (int)System.Math.Floor(x);
		float f = x - cell;
		cell &= 255;
		float s = f * f * f * (f * (f * 6f - 15f) + 10f);
		float a = grad[perm[cell]] * f, b = grad[perm[cell + 1]] * (f - 1f);
		return 2f * (a + (b - a) * s);
	}
}
