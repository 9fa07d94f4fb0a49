/*
 * Multiplayer packet kinds, counting from READY 1 to REMATCH 5.
 */
namespace PriveLio.MultiPlayer
{
    public enum PACKET
    {
        READY = 1,
        PLAY,
        FIN,
        REQFIN,
        REMATCH,
    }
}
