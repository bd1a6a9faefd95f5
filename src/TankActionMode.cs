/// <summary>
/// Byte action codes in two sets, each listing eight directions clockwise from Forward and then
/// Stop: Mode1 at 1 to 9, Mode2 at 100 to 108.
/// </summary>
public enum TankActionMode : byte
{
	None,
	Mode1_Forward,
	Mode1_ForwardAndRightRotate,
	Mode1_RightRatate,
	Mode1_BackAndRightRatate,
	Mode1_Back,
	Mode1_BackAndLeftRotate,
	Mode1_LeftRotate,
	Mode1_ForwardAndLeftRotate,
	Mode1_Stop,
	Mode2_Forward = 100,
	Mode2_ForwardAndRight,
	Mode2_Right,
	Mode2_BackAndRight,
	Mode2_Back,
	Mode2_BackAndLeft,
	Mode2_Left,
	Mode2_ForwardAndLeft,
	Mode2_Stop
}
