/*
 * Declares a callback type with no parameters and no return value.
 */
namespace Happy_BuYu.Common
{
    public delegate void MessageCallBack();
}
