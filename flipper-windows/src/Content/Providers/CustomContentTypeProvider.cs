using Microsoft.AspNetCore.StaticFiles;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    // The default content types, plus the program files that the content and the web app serve
    class CustomContentTypeProvider : FileExtensionContentTypeProvider
    {
        public CustomContentTypeProvider()
        {
            // Without a mapping, static file serving rejects unknown extensions by default, so
            // these file types would not be served.
            Mappings[".sb3"] = "application/x.scratch.sb3";
            Mappings[".py"] = "text/x-python";
        }
    }
}
