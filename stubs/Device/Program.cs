// Stand-in for the phone: starts myEMSInfo as Android does and plays the screen on standard input and output.
using System.Reflection;

StandIn.Handset.CommandLoop(Assembly.Load("myEMSInfo"), Console.In, Console.Out, echo: Console.IsInputRedirected);
