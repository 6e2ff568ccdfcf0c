/*
 * Enumerates four animation modes: none, random, loop and ping-pong.
 */
namespace DigitalRuby.LightningBolt
{
    public enum LightningBoltAnimationMode
    {
        None,
        Random,
        Loop,
        PingPong

    }
}
