/*
 * Splits comma-separated text into field strings. The tokenizer turns characters into comma, quote
 * and value tokens. The enumerator joins value tokens until a comma outside quotes ends a field.
 * Quote characters toggle the quoted state and are left out of the output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class CsvParser : IEnumerable<string> {
    StreamTokenizer _tokenizer;

    public CsvParser(Stream data) {
        _tokenizer = new StreamTokenizer(new StreamReader(data));
    }

    public CsvParser(string data) {
        _tokenizer = new StreamTokenizer(new StringReader(data));
    }

    public IEnumerator<string> GetEnumerator() {
        bool inQuote = false;
        var result = new StringBuilder();

        foreach (var token in _tokenizer) {
            switch (token.Type) {
                case TokenType.Comma:
                    if (inQuote) {
                        result.Append(token.Value);
                    } else {
                        // A comma outside quotes yields the field so far, even when it is empty,
                        // so "a,,b" gives "a", "", "b".
                        yield return result.ToString();
                        result.Length = 0;
                    }
                    break;
                case TokenType.Quote:
                    // Either ' or " toggles the state, so a ' can close a field opened with ".
                    inQuote = !inQuote;
                    break;
                case TokenType.Value:
                    result.Append(token.Value);
                    break;
                default:
                    throw new InvalidOperationException("Unknown token type: " + token.Type);
            }
        }

        // A last field is yielded only if it is nonempty, so "a,b," gives two fields, not three.
        if (result.Length > 0) {
            yield return result.ToString();
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
