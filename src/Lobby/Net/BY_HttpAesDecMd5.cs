namespace Lobby.Net
{
    public class BY_HttpAesDecMd5
    {
    }
}
