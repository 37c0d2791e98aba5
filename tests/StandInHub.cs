using System.Diagnostics;

namespace Com.Lego.Flipper.Windows.Tests;

// Stand-in for a hub on USB (a device): socat makes a pseudo-terminal pair, the app opens one end as
// its serial port, and this reads the other end and echoes every message back, as a hub answers.
public sealed class StandInHub : IDisposable
{
    private readonly Process _socat;
    private readonly FileStream _hubEnd;
    private readonly List<byte> _received = new();

    public string PortName { get; }

    public StandInHub(string dir)
    {
        Directory.CreateDirectory(dir);
        PortName = Path.Combine(dir, "host");
        var hubLink = Path.Combine(dir, "hub");
        // Both ends are raw with echo off, so bytes pass through unchanged and the terminal adds
        // no echo of its own.
        _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={hubLink} pty,raw,echo=0,link={PortName}")
        {
            RedirectStandardError = true,
        })!;
        // Waits up to 100 × 50 ms = 5 s for socat to create both links. If they never appear,
        // opening the hub end throws.
        for (var i = 0; i < 100 && !(File.Exists(hubLink) && File.Exists(PortName)); i++) Thread.Sleep(50);
        // A buffer size of 1 sends each write straight to the terminal.
        _hubEnd = new FileStream(hubLink, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1, false);
        new Thread(Echo) { IsBackground = true }.Start();
    }

    public byte[] Received
    {
        // Returns a copy taken under the lock, because the echo thread keeps appending.
        get { lock (_received) return _received.ToArray(); }
    }

    private void Echo()
    {
        var buffer = new byte[256];
        try
        {
            int n;
            while ((n = _hubEnd.Read(buffer, 0, buffer.Length)) > 0)
            {
                lock (_received) _received.AddRange(buffer.Take(n));
                _hubEnd.Write(buffer, 0, n);
                _hubEnd.Flush();
            }
        }
        catch (IOException)
        {
            // the app closed its end
        }
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException if socat has already exited.
        try { _socat.Kill(); } catch (InvalidOperationException) { }
        _socat.WaitForExit(5000);
        _hubEnd.Dispose();
        _socat.Dispose();
    }
}
