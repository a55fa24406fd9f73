// Stand-in for the LanviTia.TenDukeClients WebView2 sign-in client, which is not rebuilt: there is no
// identity provider to sign in to, so it holds nothing and signs no one in.
namespace LanviTia.TenDukeClients.WinFormsWebView2
{
    public class EntClient
    {
    }
}
