/// <summary>
/// Task kinds DO_X and INC_X, numbered 0 and 1.
/// </summary>
public enum TaskTypes
{
	DO_X,
	INC_X
}
