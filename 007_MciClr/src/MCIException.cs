/*
 * An exception type whose only data is the message passed to Exception.
 */
using System;

public class MCIException : Exception {
    public MCIException(string msg) : base(msg) {
    }
}
