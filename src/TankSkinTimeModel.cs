/*
 * Holds two integers, Hour and Discount, with no behavior of its own.
 */
using Net.Model;


public class TankSkinTimeModel
{
    public int Hour;
    public int Discount;
}
