// Plays the phone: starts the text device and the app on the wallet and network files named on the
// command line, by default the samples in stubs/samples.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Configuration;
using TextDevice;

var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string>
    {
        ["WalletFile"] = args.Length > 0 ? args[0] : Path.Combine("stubs", "samples", "wallet.json"),
        ["NetworkFile"] = args.Length > 1 ? args[1] : Path.Combine("stubs", "samples", "network.json")
    })
    .Build();

Phone.Run(Console.In, Console.Out, () => new brilenix.App(configuration));
