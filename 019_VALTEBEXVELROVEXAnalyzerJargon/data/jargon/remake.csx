// Remakes the .enc files from their plain sources beside them with 007's Encrypt; the key is the
// one the analyzer reads (app setting EncryptDecrypKey, else 007's default): pass it as KEY=... in the environment.
// Run here: csharp -r:<folder of the built 019>/VALTEBEX.VELROVEX.EncryptDecrypt.Assembly.dll remake.csx
using System.IO;
using VALTEBEX.VELROVEX.EncryptDecrypt.Assembly;
foreach (var name in new[] { "jargon", "stopword", "special", "speccode" })
    if (File.Exists(name + ".txt"))
        Console.WriteLine(name + ": " + EncryptionFactory.getCryptoAlgorithmObj("RNDL").Encrypt(name + ".txt", name + ".enc", Environment.GetEnvironmentVariable("KEY")));
