/*
 * Turns text into comma, quote and value tokens for CsvParser. Each ' or " becomes a Quote token,
 * each comma becomes a Comma token, and runs of other characters, spaces included, become one
 * Value token. Input is read with ReadLine and line breaks produce no token, so the last run of
 * one line and the first run of the next form a single value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

public enum TokenType { Comma, Quote, Value };

public class Token {
    public string Value { get; private set; }
    public TokenType Type { get; private set; }

    public Token(TokenType type, string value) {
        Value = value;
        Type = type;
    }
}

public class StreamTokenizer : IEnumerable<Token> {
    TextReader _reader;

    /// <summary>
    /// The reader is consumed by the first enumeration; a second enumeration finds it at its end
    /// and yields nothing.
    /// </summary>
    public StreamTokenizer(TextReader reader) {
        _reader = reader;
    }

    public IEnumerator<Token> GetEnumerator() {
        var value = new StringBuilder();
        string line;

        while ((line = _reader.ReadLine()) != null) {
            foreach (var ch in line) {
                switch (ch) {
                    case '\'':
                    case '"':
                        // Buffered text is emitted before the delimiter so that tokens come out in
                        // input order; "ab,c" gives Value "ab", Comma, Value "c".
                        if (value.Length > 0) {
                            yield return new Token(TokenType.Value, value.ToString());
                            value.Length = 0;
                        }
                        yield return new Token(TokenType.Quote, ch.ToString());
                        break;
                    case ',':
                        if (value.Length > 0) {
                            yield return new Token(TokenType.Value, value.ToString());
                            value.Length = 0;
                        }
                        yield return new Token(TokenType.Comma, ch.ToString());
                        break;
                    default:
                        value.Append(ch);
                        break;
                }
            }
        }

        // Emits any text after the last delimiter, which would otherwise be lost when the reader
        // ends.
        if (value.Length > 0) {
            yield return new Token(TokenType.Value, value.ToString());
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
