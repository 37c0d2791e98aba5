/*
 * Handles an "/activate" POST that brings the main window to the front and then opens the files
 * named in the posted string array. Both steps run on a thread-pool task, and the endpoint answers
 * 200 OK once they finish.
 */
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Projects;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace Com.Lego.Flipper.Windows.Controllers;

[ApiController]
public class AppController : Controller
{
    private readonly IMainWindow _mainWindow;
    private readonly IFileDropHandler _fileDropHandler;

    public AppController(IMainWindow mainWindow, IFileDropHandler fileDropHandler)
    {
        _mainWindow = mainWindow;
        _fileDropHandler = fileDropHandler;
    }
    
    [HttpPost]
    [EnableCors("open")]
    [Route("/activate")]
    public Task<IActionResult> ActivateAsync([FromBody]string[] argv)
    {
        return Task.Run<IActionResult>(() =>
        {
            _mainWindow.MoveIntoForeground();

            _fileDropHandler.OpenDroppedFiles(argv);

            return Ok();
        });
    }
}
