namespace EasyUIAnimator
{
	/// <summary>
	/// Animation type.
	/// </summary>
    public enum AnimationType{MOVE, SCALE, ROTATION, IMAGE, GROUP};

	/// <summary>
	/// Effects.
	/// </summary>
	public enum Effects{NONE, SPRING, WAVE, EXPLOSION};

	/// <summary>
	/// Loops.
	/// </summary>
    public enum Loop{NONE, LOOP, PING_PONG};

	/// <summary>
	/// Modifiers.
	/// </summary>
	public enum Modifiers{LINEAR, QUAD_IN, QUAD_OUT, CUB_IN, CUB_OUT, POLY_IN, POLY_OUT, SIN, TAN, CIRCULAR_IN, CIRCULAR_OUT};
}
