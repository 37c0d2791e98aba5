using System;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class StateHelper<T> where T: Enum
    {
        private readonly ILogger _logger;

        private T _state;

        // because of when constructor is called, don't know the subclass attributes yet
        // it is caller's responsibility to determine them and pass them in
        private readonly Func<string> _desc;

        public StateHelper(ILogger logger, T initialState, Func<string> desc)
        {
            _logger = logger;
            _state = initialState;
            _desc = desc;
        }

        public T State
        {
            get => _state;
            set
            {
                // Compared as integers because == cannot be applied to a generic Enum; only real
                // changes are logged.
                if (Convert.ToInt32(_state) != Convert.ToInt32(value))
                {
                    _logger.LogInformation($"{_desc()} state change {_state} -> {value}");
                    _state = value;
                }
            }
        }
    }
}
