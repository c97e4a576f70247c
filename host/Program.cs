// The start program, in place of the phone's own project: starts the app on the phone stand-in
// and runs the text screen on the console.
using System;
using RALVONO.Host;

var screen = PhoneProject.Start(PhoneProject.DefaultAppFolder());
screen.Run(Console.In, Console.Out);
