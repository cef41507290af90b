/*
 * Declares a delegate type for methods that take no arguments and return nothing.
 */
namespace FenriVo
{
    public delegate void EmptyEventHandler();
}
