/// <summary>
/// Offers a linear interpolation clamped to y1 and y2, and an add-then-XOR integer mix.
/// </summary>
public class ScUtil {

	public static float Interpolate(float x1, float y1, float x2, float y2, float x) {
		return (x < x1) ? y1 : ((x > x2) ? y2 : y1 + ((y2-y1)*(x-x1)/(x2-x1)));
	}
	
	public static int CalcCS(int val, int index){
		return val+45795+index*13 ^ 1747;
	}
}
