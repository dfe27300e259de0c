/*
 * Removes one "name": value pair from JSON text by scanning characters rather than parsing.
 * Triming finds the first occurrence of the quoted name followed by a colon. SerarchEnd finds
 * where the value ends by matching quotes and brackets, recursing into nested strings, arrays and
 * objects. Triming then cuts the pair plus one neighbouring comma, so the list separators stay
 * balanced. The name is matched anywhere in the text, including nested objects.
 */
using System;

namespace AppServer
{
    public class JsonTriming
    {
    	public JsonTriming (){}
    	//============================================================
    	static public string Triming(string p_JsonString , string p_TrimName)
        {
    		string rCutString = p_JsonString;

    		// The search text includes the quotes and colon, so "id" does not match "user_id".
    		// With no space allowed before the colon, "id" : 1 is not found.
    		string wTrimName = "\"" + p_TrimName + "\":";

    		// トリミング項目が無い
    		int wStart = p_JsonString.IndexOf(wTrimName);
    		if(wStart == -1)
            {
    			return rCutString;
    		}

    		//トリミング項目のスタート位置
    		int wEndStart = wStart + wTrimName.Length;
    		// The name is the last thing in the text, so everything from its start onward is cut.
    		if(wEndStart >= p_JsonString.Length)
            {
    			rCutString = p_JsonString.Substring(0,wStart);
    			return rCutString;
    		}

    		// トリミング項目の終わり位置
    		int wEnd = SerarchEnd(p_JsonString, wEndStart);

    		// Only one comma is removed, the preceding one by preference. For example, trimming b
    		// from {"a":1,"b":2} drops ",\"b\":2" and leaves {"a":1}.
    		bool wCommaEnabled = false;

    		// トリミング項目の先頭のカンマの削除
    		if (wStart > 0)
            {
    			if(p_JsonString[wStart - 1] == ',')
                {
    				wStart--;
    				wCommaEnabled = true;
    			}
    		}

    		// トリミング項目の終わりのカンマの削除
    		if(!wCommaEnabled)
            {
    			if(wEnd<p_JsonString.Length)
                {
    				if(p_JsonString[wEnd] == ',')
                    {
    					wEnd++;
    				}
    			}
    		}

    		// Example with name a in {"a":1,"b":2}: wStart=1, the value starts at 5, SerarchEnd
    		// stops at the comma at 6, no comma precedes the name, so wEnd becomes 7 and the
    		// result is {"b":2}.
    		rCutString = p_JsonString.Substring(0,wStart) + p_JsonString.Substring(wEnd);

    		return rCutString;
    	}

    	//============================================================
    	static private int SerarchEnd(string p_JsonString ,int p_nStart)
        {
    		// An out-of-range start is treated as running to the last character.
    		if(p_JsonString.Length<p_nStart)
            {
    			return p_JsonString.Length-1;
    		}

    		char wStartMark = p_JsonString[p_nStart];

    		// 終了文字
    		string wEndMark = null;

    		// マーク指定
    		if(wStartMark == '"')
            {
    			wEndMark = "\"";
    		}else if(wStartMark == '\'')
            {
    			wEndMark = "'";
    		}else if(wStartMark == '[')
            {
    			wEndMark = "]";
    		}else if(wStartMark == '{')
            {
    			wEndMark = "}";
    		}else
            {
    			// Bare values such as numbers, true or null end at the first comma or closing
    			// bracket. The terminator itself is not part of the value.
    			wStartMark	=	'\0';
    			wEndMark	=	",]}";
    		}

    		// 終了文字探し
    		for(int ii = p_nStart+1; ii< p_JsonString.Length;)
            {
    			char wTarget = p_JsonString[ii];

    			// Skips the escaped character, so a \" inside a string does not end it.
    			if(wTarget == '\\')
                {
    				ii += 2;
    				continue;
    			}

    			// スタートマーク終端
    			if (wEndMark.IndexOf(wTarget) != -1)
                {
    				// For quoted or bracketed values, the closing mark is stepped past so it is
    				// removed with the value. A bare value's terminator stays in place.
    				if(
    					(wStartMark == '"' && wTarget=='"') ||
    					(wStartMark == '\'' && wTarget=='\'') ||
    					(wStartMark == '{' && wTarget=='}') ||
    					(wStartMark == '[' && wTarget==']')
    				)
                    {
    					ii++;
    				}

                    if (ii < p_JsonString.Length)
                    {
                        // A colon right after a closing quote means the string was a key, and the
                        // colon is consumed with it.
                        if (p_JsonString[ii] == ':')
                        {
                            ii++;
                        }
                    }

    				return ii;
    			}

    			// Nested strings and brackets are skipped as whole units, so commas or brackets
    			// inside them do not end the outer value.
    			if(wTarget == '"')
                {
    				ii = SerarchEnd(p_JsonString,ii);
    				continue;
    			}

    			if(wTarget == '\'')
                {
    				ii = SerarchEnd(p_JsonString,ii);
    				continue;
    			}
    			
    			if(wTarget == '[')
                {
    				ii = SerarchEnd(p_JsonString,ii);
    				continue;
    			}

    			if(wTarget == '{')
                {
    				ii = SerarchEnd(p_JsonString,ii);
    				continue;
    			}

    			ii++;
    		}

    		// 終わりがおかしいとき
    		return p_JsonString.Length-1;
    	}
    }
}
