/*
 * Splits a script into a flat list of string tokens and records, in a parallel list, where each
 * token starts in the script. Tokenise scans for the nearest delimiter from a fixed table and
 * keeps both the text before it and the delimiter as tokens. The body of a quoted string, comment
 * or region line is taken whole as one token, and escapes in strings are decoded unless the caller
 * asks not to. It then turns newlines into spaces, drops spaces next to delimiters and collapses
 * runs of semicolons, removing the same entries from the position list so both lists stay aligned.
 * GetCharPos and GetTokenPos map a token index back to a line and column or to an offset and
 * length.
 */
using System;
using System.Collections.Generic;
using vallera.system;


namespace csinterpretor
{
    public class Tokeniser
    {
        /// <summary>
        /// The source text as given; GetCharPos counts lines and columns against it, so it is never
        /// rewritten.
        /// </summary>
        String script;
        /// <summary>
        /// Token texts; index i here and index i in tokensPos describe the same token, and every
        /// add or removal in Tokenise changes both lists together.
        /// </summary>
        List<String> tokens;

        /// <summary>
        /// tokensPos already exists from its initialiser when this body runs, so the Clear only
        /// empties a new list; nothing is tokenised until Tokenise is called.
        /// </summary>
        public Tokeniser(String scriptTmp)
        {
            tokensPos.Clear();
            this.tokens = new List<string>();
            this.script = scriptTmp;
        }

        /// <summary>
        /// Start offset of each token; Tokenise keeps line endings the same length, so these
        /// offsets also index the original script.
        /// </summary>
        List<int> tokensPos = new List<int>();

        /// <summary>
        /// Returns, through the ref parameters, the start offset and the current text length of
        /// token i; after escape decoding or SetTokenAt that length can differ from the span in the
        /// source.
        /// </summary>
        public void GetTokenPos(int i, ref int pos, ref int length)
        {
            pos = tokensPos[i];
            length = tokens[i].Length;
        }

        /// <summary>
        /// Converts token i to "line;column", both counted from 1, by cutting the script just after
        /// the token's first character and counting line breaks in that prefix. Example with a
        /// one-character newline: script "ab\ncd" with the token at offset 4 ('d') gives the prefix
        /// "ab/cd", the pieces "ab" and "cd", and the result "2;2".
        /// </summary>
        public string GetCharPos(int i)
        {
            String st = script;
            i = tokensPos[i];
            if (i >= st.Length)
            {
                throw new HRException("index greater then string length", true);
            }
            // Slashes already in the script become ';' first, so the only '/' left are the line
            // markers added next; both replacements keep the string length, so offset i still
            // points at the same character.
            string res1 = st.Replace("/", ";");
            string res2 = null;
            if (HRTools.newLine.Length == 1)
            {
                res2 = res1.Replace(HRTools.newLine, "/");
            }
            if (HRTools.newLine.Length == 2)
            {
                // A two-character newline becomes ";/", the same length; the ';' ends the previous
                // line and the column on the next line is unaffected.
                res2 = res1.Replace(HRTools.newLine, ";/");
            }
            string s = res2.Substring(0, i + 1);
            String[] lines = s.Split('/');
            // The column is the length of the last piece, which includes the token's first
            // character, so a token at the start of a line has column 1.
            return lines.Length + ";" + lines[lines.Length - 1].Length;
        }

        // The interpretor ignores \r as well as replacing the escape sequences.
        public bool Tokenise(bool dontEscape)
        {
            // Opener and closer pairs at even and odd indexes. When an opener is read as a token,
            // everything up to its closer is taken as one token without looking for delimiters
            // inside, and a "\n" closer may also be the end of the script.
            string[] globalisers = {
                                       "\"","\"", 
                                       "//", "\n", 
                                       "/*", "*/", 
                                       "#region","\n",
                                       "#endregion","\n"
                                   };

            // Tokens don't have to be delimated every time. We can get rid of the redundant ones at
            // the end.
            string[] tokenisers = {
                                      " ", "\n", 
                                       "//", "//_end",
                                       "/*", "*/", 
                                       "#region","#region_end",
                                       "#endregion","#endregion_end",
                                      ";", ",", ":", "using", "namespace", "(", ")", "{", "}", 
                                      "+=", "-=", "*=", "/=", "%=","&=", "|=", "^=", "<<=", ">>=",
                                      "<<", ">>",
                                      "<=",">=", "==", "!=", "<",">", "=", "++", "--",
                                      "\"","'", "+", "-", "/", "*", "%", "&&", "||", "&", "|", 
                                      "^", "!", "~", "[", "]" };

            // pos is where the text not yet turned into tokens starts; cur is the scan position,
            // just past the last delimiter or closer consumed after each round.
            int pos = 0;
            // We convert any \r\n and \r into \n. So after this time we can use \n as the new line 
            // indicator. We don't change it in strings yet.
            string processingScript = script;
            // "\r\n" becomes " \n" rather than "\n" so the text keeps its length and each stored
            // offset still fits the original script; the extra space is dropped later with the
            // other spaces.
            processingScript = processingScript.Replace("\r\n", " \n");
            processingScript = processingScript.Replace("\r", "\n");

            int cur = 0;
            try
            {
                while (cur < processingScript.Length)
                {
                    pos = cur;

                    int closestAt = -1;
                    int whichTokeniserToUse = -1;
                    // Finds the delimiter nearest to pos. A candidate replaces the current one
                    // only when it starts strictly earlier, so at the same position the entry
                    // listed first wins, which is why "+=" and "<<=" come before "+" and "<<".
                    // Example: in "a+=1", "+=" and "+" both start at 1; "+=" is checked first and
                    // is kept. Once one is found, later searches look only at the text before it.
                    for (int tokeniserN = 0; tokeniserN < tokenisers.Length; tokeniserN++)
                    {
                        int thisCur = 0;
                        if (closestAt != -1)
                        {
                            thisCur = processingScript.IndexOf(tokenisers[tokeniserN], pos, closestAt - pos);
                        }
                        else
                        {
                            thisCur = processingScript.IndexOf(tokenisers[tokeniserN], pos);
                        }

                        // we've found a tokeniser here
                        if (thisCur != -1)
                        {
                            // either closestat not set or our tokeniser is the one closer
                            if ((closestAt == -1) || (closestAt > thisCur))
                            {
                                closestAt = thisCur;
                                whichTokeniserToUse = tokeniserN;
                            }
                        }
                    }
                    // When no delimiter is left, the text after the last one is not made into a
                    // token and the scan ends.
                    if (closestAt == -1 || whichTokeniserToUse == -1)
                    {
                        break;
                    }

                    // now the closest tokeniser is at closestAt
                    cur = closestAt;

                    // The text between the previous stop and the delimiter, such as an identifier
                    // or a number, becomes its own token when it isn't empty, and it is stored
                    // before the delimiter token.
                    string newToken = processingScript.Substring(pos, closestAt - pos);
                    if (newToken.Length > 0)
                    {
                        tokens.Add(processingScript.Substring(pos, closestAt - pos));
                        tokensPos.Add(pos);
                    }
                    tokens.Add("" + tokenisers[whichTokeniserToUse]);
                    tokensPos.Add(closestAt);
                    int toSkip = tokenisers[whichTokeniserToUse].Length;


                    // If the delimiter just added opens a string, comment or region, the text up
                    // to its closer is consumed here, and toSkip is switched to the closer's
                    // length so the outer loop moves past it.
                    for (int globalizerN = 0; globalizerN < globalisers.Length; globalizerN += 2)
                    {
                        if (tokens[tokens.Count - 1].Equals(globalisers[globalizerN]))
                        {
                            pos = cur + globalisers[globalizerN].Length;
                            // An opener at the very end of the script is an error only for strings
                            // and block comments, whose closer is not "\n".
                            if (pos >= processingScript.Length && !globalisers[globalizerN + 1].Equals("\n"))
                            {
                                throw new HRException("Missing closing 'globalisers' to match at " +
                                    GetCharPos((tokensPos.Count - 1)), true);
                            }
                            int cur2 = pos;
                            while (true)
                            {

                                cur = processingScript.IndexOf(globalisers[globalizerN + 1], cur2);
                                // A line comment or region on the last line ends with the script.
                                if (cur == -1 && globalisers[globalizerN + 1].Equals("\n"))
                                {
                                    cur = processingScript.Length;
                                }
                                if (cur == -1)
                                {
                                    throw new HRException("Missing closing quotes to match at " +
                                        GetCharPos(tokensPos.Count - 1), true);
                                }
                                // A quote after an odd number of backslashes is escaped and does not
                                // close the string, so scanning goes on past it; "\\" before it is
                                // an escaped backslash.
                                int slashes = 0;
                                while (processingScript[cur - 1 - slashes] == '\\') slashes++;
                                if (globalisers[globalizerN].Equals("\"") && slashes % 2 == 1)
                                {
                                    // Example: in "a\"b" the quote after the single backslash is
                                    // passed over and the search resumes one character later.
                                    cur2 = cur + 1;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // The body between opener and closer may be empty. A body of exactly
                            // one space is swapped for a placeholder so the space-removal pass
                            // below can't delete it, and it is turned back into " " at the end.
                            string newString = processingScript.Substring(pos, cur - pos);
                            if ((newString.Length) >= 0)
                            {
                                //If we want to prserve
                                if (newString == " ")
                                {
                                    tokens.Add("JALVIREN_SOFTWARE_this_is_one_space");
                                }
                                else
                                {
                                    tokens.Add(newString);
                                }

                                if (globalisers[globalizerN].Equals("\"") && (dontEscape == false))
                                {
                                    Uri.EscapeUriString(tokens[tokens.Count - 1]);
                                    // An escaped backslash is set aside first, so it can't start
                                    // another escape such as "\n".
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\\\", "\uFFFF");
                                    // The "\r\n" escape is replaced before "\n" and "\r" so that
                                    // pair gives one newline, not two; "\f" also becomes a
                                    // newline.
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\r\\n", HRTools.newLine);
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\n", HRTools.newLine);
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\r", HRTools.newLine);
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\f", HRTools.newLine);

                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\a", "\a");
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\b", "\b");
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\t", "\t");
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\v", "\v");

                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\\\"", "\"");
                                    // The set-aside backslashes come back last. Example: a,
                                    // backslash, backslash, n ends as a, backslash, n rather than
                                    // a newline.
                                    tokens[tokens.Count - 1] = tokens[tokens.Count - 1].Replace("\uFFFF", "\\");
                                }



                                // The body token is placed at the offset just after the opener.
                                tokensPos.Add(pos);

                                // Line comments and region lines end with a marker token rather
                                // than "\n", so the newline they consumed does not become a space
                                // token; the markers are in the delimiter table, so spaces around
                                // them are removed too.
                                if (globalisers[globalizerN].Equals("//"))
                                {
                                    tokens.Add("//_end");
                                }
                                else if (globalisers[globalizerN].Equals("#region"))
                                {
                                    tokens.Add("#region_end");
                                }
                                else if (globalisers[globalizerN].Equals("#endregion"))
                                {
                                    tokens.Add("#endregion_end");
                                }
                                else
                                {
                                    tokens.Add("" + globalisers[globalizerN + 1]);
                                }
                                // Offset of the closer; for a line comment on the last line with
                                // no newline this is the script length.
                                tokensPos.Add(cur);
                            }
                            toSkip = globalisers[globalizerN + 1].Length;
                        }
                    }
                    cur += toSkip;
                }
            }
            catch (HRException)
            {
                // An unclosed string or block comment stops tokenising with false; tokens added
                // before the error stay in the lists.
                return false;
            }

            // Newline tokens become plain spaces so the next pass treats them as ordinary
            // whitespace.
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i] == "\n")
                {
                    tokens[i] = " ";
                }
                if (tokens[i] == "\r")
                {
                    tokens[i] = " ";
                }
            }
            // Removes the space tokens on both sides of each token that equals a delimiter, along
            // with their offsets. " " is itself in the table, so a run of spaces shrinks to one,
            // and that one also goes when it touches another delimiter; spaces survive only
            // between two other tokens, as in "int", " ", "x".
            for (int j = 0; j < tokens.Count; j++)
            {
                for (int k = 0; k < tokenisers.Length; k++)
                {
                    if (tokens[j] == tokenisers[k])
                    {
                        int toRemove1 = j - 1;
                        int toRemove2 = j + 1;
                        for (; toRemove2 < tokens.Count; toRemove2++)
                        {
                            if (tokens[toRemove2] != " ")
                            {
                                break;
                            }
                        }
                        for (; toRemove1 >= 0; toRemove1--)
                        {
                            if (tokens[toRemove1] != " ")
                            {
                                break;
                            }
                        }
                        if (toRemove2 > j + 1)
                        {
                            tokens.RemoveRange(j + 1, toRemove2 - (j + 1));
                            tokensPos.RemoveRange(j + 1, toRemove2 - (j + 1));
                        }
                        if (j - 1 > toRemove1)
                        {
                            tokens.RemoveRange(toRemove1 + 1, j - 1 - toRemove1);
                            tokensPos.RemoveRange(toRemove1 + 1, j - 1 - toRemove1);
                            // After n spaces before j are removed, the current token sits n places
                            // further left, so j moves with it.
                            j -= (j - 1 - toRemove1);
                        }
                    }
                }
            }

            // Turns the placeholder back into " " and keeps one ';' from each run, e.g. "a;;;b"
            // gives "a", ";", "b"; the loop stops one token short of the end.
            for (int i = 0; i < tokens.Count - 1; i++)
            {
                if (tokens[i] == "JALVIREN_SOFTWARE_this_is_one_space")
                {
                    tokens[i] = " ";
                }
                if (tokens[i] == ";")
                {
                    int j = i + 1;
                    for (; j < tokens.Count; j++)
                    {
                        if (tokens[j] != ";")
                        {
                            break;
                        }
                    }
                    if (j > i + 1)
                    {
                        tokens.RemoveRange(i + 1, j - (i + 1));
                        tokensPos.RemoveRange(i + 1, j - (i + 1));
                    }
                }
            }

            return true;
        }

        public int GetNbTokens()
        {
            return tokens.Count;
        }

        public String GetTokenAt(int i)
        {
            return tokens[i];
        }

        /// <summary>
        /// Replaces the text only; the stored offset of token i stays as it was.
        /// </summary>
        public void SetTokenAt(int i, string t)
        {
            tokens[i] = t;
        }
    }
}
