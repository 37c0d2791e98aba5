/*
 * Exposes two HTTP endpoints under the "open" CORS policy. A GET redirects the caller to the debug
 * URL from the URL service. A POST reads a JSON body that says whether Sentry is enabled and
 * stores that flag in the app data store.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace Com.Lego.Flipper.Windows.Controllers;

[ApiController]
public class AppConfigController : Controller
{
    private readonly IAppUrlService _appUrlService;
    private readonly IAppData _appData;

    public AppConfigController(IAppUrlService appUrlService, IAppData appData)
    {
        _appUrlService = appUrlService;
        _appData = appData;
    }
    
    [HttpGet]
    [EnableCors("open")]
    [Route("/debug")]
    public IActionResult RedirectToDebugUrl()
    {
        return Redirect(_appUrlService.DebugUrl);
    }
    
    [HttpPost]
    [EnableCors("open")]
    [Route("/v1/sentryEnabled")]
    public async Task<IActionResult> SentryEnabled()
    {
        // The body is read by hand as UTF-8 text and parsed with Newtonsoft.Json, so no [FromBody]
        // model binding takes part here.
        using var reader = new StreamReader(Request.Body, Encoding.UTF8);
        
        var body = JsonConvert.DeserializeObject<HttpPostSentryEnabledBodyV1>(await reader.ReadToEndAsync());
        
        // The flag is stored as the text of the bool, so it is either "True" or "False".
        _appData.Set("sentryEnabled", body.Enabled.ToString());

        return StatusCode(StatusCodes.Status200OK);
    }
}
