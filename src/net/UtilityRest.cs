/*
 * A generic completion callback receiving a typed response and an error code.
 */
namespace net
{
    public delegate void onComplete<TI>(TI response, int error_code) where TI : drop.ResponseBase;
}
