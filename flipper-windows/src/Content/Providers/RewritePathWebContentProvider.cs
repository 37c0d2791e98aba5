/*
 * Wraps another file provider and passes every path and watch filter through the supplied rewrite
 * function before delegating the call.
 */
using System;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    class RewritePathWebContentProvider : IWebContentProvider
    {
        private readonly IFileProvider _innerProvider;
        /// <summary>
        /// Applied on each call; its result must be a path the inner provider understands.
        /// </summary>
        private readonly Func<string,string> _fixpath;

        public RewritePathWebContentProvider(IFileProvider innerProvider, Func<string, string> fixpath)
        {
            _innerProvider = innerProvider;
            _fixpath = fixpath;
        }

        public IDirectoryContents GetDirectoryContents(string subpath)
        {
            return _innerProvider.GetDirectoryContents(_fixpath(subpath));
        }

        public IFileInfo GetFileInfo(string subpath)
        {
            return _innerProvider.GetFileInfo(_fixpath(subpath));
        }

        public IChangeToken Watch(string filter)
        {
            // The filter goes through the same mapping, so watched patterns match the rewritten
            // paths.
            return _innerProvider.Watch(_fixpath(filter));
        }
    }
}
