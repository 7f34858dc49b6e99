using System;
using System.Text;
using SOLLEVO.Authentication;

// The library reads each byte array up to its first 0 byte, so the text's bytes go with one.
static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text + "\0");

var id = Authentication.GenerateID();
Console.WriteLine($"ID: {id}");
var encrypted = Authentication.Encrypt(Bytes(id));
Console.WriteLine($"Encrypted: {encrypted}");
var certified = Authentication.CertificationAuthority(Bytes(id), Bytes(encrypted));
Console.WriteLine(certified ? "Certified" : "Certification refused");
