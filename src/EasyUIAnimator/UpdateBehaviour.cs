namespace EasyUIAnimator
{
	/// <summary>
	/// Update behaviour.
	/// </summary>
    public delegate float UpdateBehaviour(float deltaTime);
}
