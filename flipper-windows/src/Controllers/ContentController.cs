/*
 * Accepts a multipart form upload and passes the file's stream to the content service, which
 * stores it under the temporary id and path taken from the URL. Any exception is logged and turned
 * into a 500 response; otherwise the response is 200.
 */
using System;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Content;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Controllers;

[ApiController]
public class ContentController : Controller
{
    private readonly ILogger<ContentController> _logger;
    private readonly IContentService _contentService;

    public ContentController(ILogger<ContentController> logger, IContentService contentService)
    {
        _logger = logger;
        _contentService = contentService;
    }
    
    [HttpPost]
    [EnableCors("open")]
    [Route("/content/tmp/{tmpId}/{*path}")]
    public async Task<IActionResult> HandleTmpSave(string tmpId, string path, [FromForm] IFormFile file)
    {
        try
        {
            using var fileStream = file.OpenReadStream();

            await _contentService.WriteTmpResource(tmpId, path, fileStream);

            return Ok();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to store tmp content");

            return StatusCode(StatusCodes.Status500InternalServerError);
        }
    }
}
