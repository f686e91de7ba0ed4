/// <summary>
/// 兵器之争的虚拟摇杆：与噬者生存的摇杆相同
/// </summary>
public class MEat_JoyStick : Eat_JoyStick
{
}
