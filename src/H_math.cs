/*
 * Static math helpers: a one-degree sine lookup table with table-based sin and cos for radians and
 * degrees, screen-space conversion, squared distances, 2D point rotation, and per-frame smoothing
 * toward a target. The Flow family closes a fraction of the remaining gap on each call, scaled by
 * frame time. Fade and AngularInterpol instead move by a fixed step and stop at the target. The
 * angular versions first shift the angles so the move takes the shorter way round. Awake fills the
 * table, so the table functions return 0 until an H_math instance has awoken.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_math : MonoBehaviour
{
	static float[] sincostable = new float[360];
    /// <summary>
    /// Falls back to Time.deltaTime when the unscaled step exceeds one second, so one long frame
    /// does not produce one huge step.
    /// </summary>
    static float UnscaledDeltaTime
    {
        get
        {
            if (Time.unscaledDeltaTime > 1f)
            {
				return Time.deltaTime;
    		}
            return Time.unscaledDeltaTime;
        }
    }

	void Awake()
	{
		for (int i = 0; i < 360; i++)
			sincostable[i] = Mathf.Sin(Mathf.Deg2Rad * i);
	}
	
	public static Vector3 WorldToScreenPos(Vector3 coord)
	{
		// Returns screen fractions relative to the screen centre, with x and y from -0.5 to 0.5; a
		// point at pixel (960, 540) on a 1920x1080 screen gives (0, 0). z keeps the camera depth
		// value.
		Vector3 pos = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(coord);
		pos.x /= Screen.width;
		pos.y /= Screen.height;
		pos.x -= 0.5f;
		pos.y -= 0.5f;
		return pos;
	}
	#region Additional
	public static float PI2 = Mathf.PI * 2;
    public static float PI = Mathf.PI;
	public static float PI05 = Mathf.PI / 2;
	public static float Deg2Rad = Mathf.Deg2Rad;
	public static float Rad2Deg = Mathf.Rad2Deg;
	public static Quaternion ZeroAngle = Quaternion.Euler(0, 0, 0);
	/// <summary>
	/// True when item equals any of items; an empty list gives false.
	/// </summary>
	public static bool In(int item, params int[] items)
	{
		foreach (int i in items)
		{
			if (item == i)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Возвращает угол в радианах.
	/// </summary>
	public static float GetAngle2D(float fromx, float fromy, float tox, float toy)
	{
		// Mathf.Atan2 takes (y, x), so passing the x difference first gives the angle of the
		// vector from to towards from, measured from +Y towards +X; from (1,0) to (0,0) gives
		// PI/2.
		return Mathf.Atan2(fromx - tox, fromy - toy);
	}

	public static void Limit(ref float Value, float min, float max)
	{
		if (Value < min) Value = min;
		else if (Value > max) Value = max;
	}

	/// <summary>
	/// Converts radians to whole degrees by truncating toward zero, wraps the result into 0..359
	/// and reads the table. For -PI/2, f = -90, and -90 % 360 = -90; adding 360 gives 270, and sin
	/// 270° = -1.
	/// </summary>
	public static float RADsin(float corner) {
		float f = corner / Mathf.PI * 180;
		int i = (int) f;
		// Normalize to a value between 0 and 360
		i %= 360;
		if(i < 0) i += 360;
		return sincostable[i];
	}
	
	/// <summary>
	/// Uses sin(x + 90°) = cos(x), so one table serves both functions; the 90 is added before
	/// truncation.
	/// </summary>
	public static float RADcos(float corner) {
		float f = (corner / Mathf.PI * 180) + 90;
		int i = (int) f;
		// Normalize to a value between 0 and 360
		i %= 360;
		if(i < 0) i += 360;
		return sincostable[i];
	}
	/// <summary>
	/// The degree variants skip the radian conversion; 450.7 truncates to 450 and wraps to 90.
	/// </summary>
	public static float GRADsin(float corner)
	{
		int i = (int) corner;
		// Normalize to a value between 0 and 360
		i %= 360;
		if(i < 0) i += 360;
		return sincostable[i];
	}
	public static float GRADcos(float corner)
	{
		int i = (int) (corner + 90);
		// Normalize to a value between 0 and 360
		i %= 360;
		if(i < 0) i += 360;
		return sincostable[i];
	}

	public static float FindDistance3D(Vector3 p1,Vector3 p2)
	{
		return Vector3.Distance(p1, p2);
	}
	public static float FindDistance2D(Vector2 p1,Vector2 p2)
	{
		return Vector2.Distance(p1,p2);
	}
	/// <summary>
	/// Returns the squared distance with no square root, which suits comparisons against a squared
	/// radius.
	/// </summary>
	public static float FindDistance3D_opt(Vector3 p1,Vector3 p2)
	{
		float x = p2.x-p1.x;
		x *= x;
		float y = p2.y-p1.y;
		y *= y;
		float z = p2.z-p1.z;
		z *= z;
		return x+y+z;
	}
	public static float FindDistance2D_opt(Vector2 p1,Vector2 p2)
	{
		float x = p2.x-p1.x;
		x *= x;
		float y = p2.y-p1.y;
		y *= y;
		return x+y;
	}
	/// <summary>
	/// Rotates the point in place by -rot radians (clockwise with +Y up) using the one-degree
	/// table; x and y are copied first because both outputs need the old values.
	/// </summary>
	public static void RotPointInLocalSpace_optSinCos(ref float localX, ref float localY, float rot)
	{        	
		//Rotate angle
		float sin = H_math.RADsin(rot);
        float cos = H_math.RADcos(rot);
		
		float x = localX;
		float y = localY;
		
		localX = x  *  cos + y * sin;
		localY = y * cos - x   * sin;
	}
	/// <summary>
	/// Same rotation with exact Mathf.Sin and Mathf.Cos.
	/// </summary>
	public static void RotPointInLocalSpace(ref float localX, ref float localY, float rot)
	{
        float sin = Mathf.Sin(rot);
        float cos = Mathf.Cos(rot);
		
		float x = localX;
		float y = localY;
		
		localX = x  *  cos + y * sin;
		localY = y * cos - x   * sin;
	}
	/// <summary>
	/// Raises to to at least PI2 and lowers who to at most PI2, then adds full turns to who until
	/// the gap is at most PI, so Flow moves along the shorter arc; who may leave the call above
	/// PI2.
	/// </summary>
	public static void AngularFlow_RAD(ref float who, float to, int mul, int div) {
		// Сделать угол по часовой стрелке в диапазоне '0...PI2'
		while (to < PI2) to += PI2;
		// Углы нормализуют - вычитают/прибавляют 360 градусов до тех пор, пока они не окажутся в диапазоне от 0 до 360.
		while (who > PI2) who -= PI2;
		// Выбрать кротчайшее расстояние
		while (to - who > PI) who += PI2;
		Flow(ref who, to, mul, div);
	}
	/// <summary>
	/// Example: who = 350, to = 10. to becomes 370, who stays 350 and the gap is 20, so who moves
	/// up past 360 instead of back down by 340.
	/// </summary>
	public static void AngularFlow_GRAD(ref float who, float to, int mul = 1, int div = 2, bool isUnscaledTime = false) {
		// Сделать угол по часовой стрелке в диапазоне '0...360'
		while (to < 360) to += 360;
		// Углы нормализуют - вычитают/прибавляют 360 градусов до тех пор, пока они не окажутся в диапазоне от 0 до 360.
		while (who > 360) who -= 360;
		// Выбрать кротчайшее расстояние
		while (to - who > 180) who += 360;
		Flow(ref who, to, mul, div, isUnscaledTime);
	}
	public static void AngularFlow_GRAD_TF(ref float who, float to, int mul, int div) {
		// Сделать угол по часовой стрелке в диапазоне '0...360'
		while (to < 360) to += 360;
		// Углы нормализуют - вычитают/прибавляют 360 градусов до тех пор, пока они не окажутся в диапазоне от 0 до 360.
		while (who > 360) who -= 360;
		// Выбрать кротчайшее расстояние
		while (to - who > 180) who += 360; 
		// Same shortening as above, followed by FlowTF.
		FlowTF(ref who, to, mul, div);
	}
    /// <summary>
    /// Returns a signed step without changing who. It wraps both angles into [0, PI2), then tries
    /// the plain difference and the difference with one turn added or removed. It uses the first
    /// whose size is under PI and returns plus or minus noTimeFactor in that direction. It returns
    /// 0 when the gap is not larger than the step or no candidate is under PI.
    /// </summary>
    public static float AngularInterpol_RAD_noTimeFactor(float who, float to, float noTimeFactor)
    {
        float res = 0;

        while (who < 0) { who += PI2; }
        while (who >= PI2) { who -= PI2; }
        while (to < 0) { to += PI2; }
        while (to >= PI2) { to -= PI2; }


        float difference = to - who;
        float difference_back = (to + PI2) - who;
        float difference_pforv = (to - PI2) - who;
        if (Mathf.Abs(difference) < PI)
        {
            if (difference < 0)
            {
                if (difference + noTimeFactor < 0) res = -noTimeFactor;
                else res = 0;
            }
            else
            {
                if (difference - noTimeFactor > 0) res = noTimeFactor;
                else res = 0;
            }
        }
        else if (Mathf.Abs(difference_back) < PI)
        {
            if (difference_back < 0)
            {
                if (difference_back + noTimeFactor < 0) res = -noTimeFactor;
                else res = 0;
            }
            else
            {
                if (difference_back - noTimeFactor > 0) res = noTimeFactor;
                else res = 0;
            }
        }
        else if (Mathf.Abs(difference_pforv) < PI)
        {
            if (difference_pforv < 0)
            {
                if (difference_pforv + noTimeFactor < 0) res = -noTimeFactor;
                else res = 0;
            }
            else
            {
                if (difference_pforv - noTimeFactor > 0) res = noTimeFactor;
                else res = 0;
            }
        }

        return res;
    }

    /// <summary>
    /// Moves who toward to by stepAutoTF per second along the shorter arc, and snaps once the gap
    /// is within one step; who is also wrapped in place. Example: who = 6.0, to = 0.2, step 1,
    /// delta 0.1: the direct difference is -5.8, the one with a turn added is about 0.48, so who
    /// rises to 6.1.
    /// </summary>
    public static void AngularInterpol_RAD(ref float who, float to, float stepAutoTF, bool isUnscaledTime = false)
    {
        float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

        stepAutoTF *= delta_time;
        float res = 0;

        while (who < 0) { who += PI2; }
        while (who >= PI2) { who -= PI2; }
        while (to < 0) { to += PI2; }
        while (to >= PI2) { to -= PI2; }


        float difference = to - who;
        float difference_back = (to + PI2) - who;
        float difference_pforv = (to - PI2) - who;
        if (Mathf.Abs(difference) < PI)
        {
            if (difference < 0)
            {
                if (difference + stepAutoTF < 0) res = -stepAutoTF;
                else res = 0;
            }
            else
            {
                if (difference - stepAutoTF > 0) res = stepAutoTF;
                else res = 0;
            }
        }
        else if (Mathf.Abs(difference_back) < PI)
        {
            if (difference_back < 0)
            {
                if (difference_back + stepAutoTF < 0) res = -stepAutoTF;
                else res = 0;
            }
            else
            {
                if (difference_back - stepAutoTF > 0) res = stepAutoTF;
                else res = 0;
            }
        }
        else if (Mathf.Abs(difference_pforv) < PI)
        {
            if (difference_pforv < 0)
            {
                if (difference_pforv + stepAutoTF < 0) res = -stepAutoTF;
                else res = 0;
            }
            else
            {
                if (difference_pforv - stepAutoTF > 0) res = stepAutoTF;
                else res = 0;
            }
        }
        // Snapping needs a positive step; with a zero frame time res stays 0 and who keeps only
        // its wrapped value.
        if (res == 0 && stepAutoTF > 0 && (Mathf.Abs(difference) < PI || Mathf.Abs(difference_back) < PI || Mathf.Abs(difference_pforv) < PI))
        {
            who = to;
        }
        else
        {
            who += res;
        }
    }

    public static void Flow(ref float who, float to, int mul, int div, bool isUnscaledTime = false)
    {
        float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

        // Moves toward the weighted average (who*mul + to)/div. With mul 1, div 2, who 0, to 10
        // and delta time 0.02, the target is 5 and delta is 5, so who rises by 5 * 0.02 * 10 = 1.
        // A delta time of 0.1 or more reaches or passes the average in one call.
        var delta = (((who * mul + to) / div) - who);
        who += delta * delta_time * 10.0f;
    }

    /// <summary>
    /// Меняет who в сторону to со скоростью speed
    /// </summary>
    public static void Flow(ref float who, float to, float speed = 10f, bool isUnscaledTime = false)
    {
        float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

        // Moves by half the gap times speed times delta time.
        who += (((who + to) / 2) - who) * delta_time * speed;
    }

    public static void FlowTF(ref float who, float to, int mul, int div)
    {
        // Like the int Flow, but scaled by H_Core.TF in place of delta time.
        who += (((who * mul + to) / div) - who) * H_Core.TF * 10;
    }
    public static void Flow(ref Vector3 who, Vector3 to, int mul, int div, bool isUnscaledTime = false) {
        float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        delta_time = delta_time * 10;
        who.x += (((who.x * mul + to.x) / div) - who.x) * delta_time;
        who.y += (((who.y * mul + to.y) / div) - who.y) * delta_time;
        who.z += (((who.z * mul + to.z) / div) - who.z) * delta_time;
    }

    public static void Flow(ref Vector2 who, Vector2 to, int mul, int div, bool isUnscaledTime = false)
    {
        float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        delta_time = delta_time * 10;
        who.x += (((who.x * mul + to.x) / div) - who.x) * delta_time;
        who.y += (((who.y * mul + to.y) / div) - who.y) * delta_time;
    }

    public static void FlowNoTimeFactor(ref float who, float to, int mul, int div)
    {
        // Jumps straight to the weighted average; mul 3, div 4 closes a quarter of the gap per
        // call.
        who = ((who * mul + to) / div);
    }
	
	/// <summary>
	/// Moves linearly at StepAutoTF units per second and clamps at to, so it never overshoots;
	/// equal values are left unchanged.
	/// </summary>
	public static void Fade(ref float who, float to, float StepAutoTF, bool isUnscaledTime = false)
	{
		float delta_time = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

		if(who < to)
		{
			who += StepAutoTF*delta_time;
			if(who > to) who = to;
		}
		else if(who > to)
		{
			who -= StepAutoTF*delta_time;
			if(who < to) who = to;
		}
	}
	public static void FadeTF(ref float who, float to, float StepIndependTF)
	{
		if(who < to)
		{
			who += StepIndependTF*H_Core.TF;
			if(who > to) who = to;
		}
		else if(who > to)
		{
			who -= StepIndependTF*H_Core.TF;
			if(who < to) who = to;
		}
	}
	#endregion
}
