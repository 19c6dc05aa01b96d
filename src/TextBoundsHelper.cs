/*
 * Measures TextMesh text in world units and rewrites a string to fit a width, breaking lines at
 * spaces, hyphenating words too long for a line, and cutting with "..." at a line limit.
 * GetTextInBounds walks the string one character at a time and sums glyph widths from the mesh's
 * font, each scaled by characterSize, the lossy x scale and a fixed 0.1 factor. It uses
 * EvaluateTag to step over rich-text tags, counting only quad sizes. UndoMultilineTransform
 * removes the space and hyphen breaks this wrapping inserts.
 */
using UnityEngine;
using System.Text;

public class TextBoundsHelper : MonoBehaviour {

	//Returns the maximum single line width in world coordinates, measured with the text rotation reset
	public static float GetTextMeshWidth(TextMesh textMesh)
	{
		if(textMesh == null)
		{
			return 0f;
		}
		Renderer renderer = textMesh.renderer;
		if(renderer != null)
        {
			// Renderer bounds are a world axis-aligned box, so a rotated mesh would read wider;
			// the rotation is reset only while measuring.
			Quaternion originalRotation = renderer.transform.rotation;
			renderer.transform.rotation = Quaternion.identity;
			float width = renderer.bounds.size.x; //Horizontal
			renderer.transform.rotation = originalRotation;
			return width;
        }
		return 0f;
	}

	public static string UndoMultilineTransform(string text)
	{
		if(text == null)
		{
			return text;
		}
		// Inverts the breaks GetTextInBounds inserts: a hyphen break "-\n" is dropped so the word
		// rejoins, and a break after a space collapses to that space.
		text = text.Replace("-\n", string.Empty);
		text = text.Replace(" \n", " ");
		return text;
	}

	public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth)
	{
		// A maxLines of -1 means no line limit, since every limit check needs maxLines above zero.
		// An interval of int.MaxValue stops the per-interval ellipsis for any reachable line
		// count.
		return GetTextInBounds(textMesh, text, maxWidth, -1, true, int.MaxValue);
	}

	public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth, int maxLines)
	{
		return GetTextInBounds(textMesh, text, maxWidth, maxLines, true, int.MaxValue);
	}
	
	public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth, int maxLines, bool addElipses)
	{
		return GetTextInBounds(textMesh, text, maxWidth, maxLines, addElipses, int.MaxValue);
	}
	
	public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth, int maxLines, bool addElipses, int endLineWithElipsesInterval) {
		
		StringBuilder wrappedText = new StringBuilder(text);
		Font font = textMesh.font;
		string origText = textMesh.text;
		// A dynamic font only holds glyph data for characters it has rendered, so the text is
		// assigned to load them. The original text is restored before every return.
		if(font.dynamic)
		{
			textMesh.text = text;
		}
		float currentWidth = 0f;
		float currentSpaceSplitWordLength = 0f;
		bool trackingWidthOfCurrentSplitWord = false;
		int lastSpace = -1;
		int lastBreak = -1;
		
		CharacterInfo characterInfo;
		// totalLines is the line being filled, and lastSpace and lastBreak index the latest space
		// and line break. currentSpaceSplitWordLength is the width since the last space, and
		// lengthCutFromCurrentLine counts the characters measured on this line.
		int totalLines = 1;
		int lengthCutFromCurrentLine = 0;
		int accountedLines = totalLines;
		
		Vector3 scale = textMesh.transform.lossyScale;
		for (int i = 0; i < wrappedText.Length; i++)
		{
			// only allow elipses once per interval, to avoid the elipses recurring over and over.
			if(((totalLines-1) % endLineWithElipsesInterval) == 0 && (totalLines > accountedLines))
			{
				accountedLines = totalLines;
				if(lastSpace < 0)
				{
					continue;
				}
				//do not split text without a space
				
				float fEndSize = 0;
				if( font.GetCharacterInfo('.' ,out characterInfo))
				{
					fEndSize = characterInfo.width * 3f * textMesh.characterSize * scale.x * 0.1f;
				}
	
				// Room for three dots is reserved. If the line still has that room, the cut moves
				// back to the last space and that word's width is dropped, so "..." goes in just
				// before the space.
				float fAllowedWidth = maxWidth - fEndSize;
				if(fAllowedWidth >  currentWidth)
				{
					if(lastSpace < lastBreak)
					{
						//remove one breaking line
						totalLines--;
					}
					
					i = lastSpace;
					currentWidth -= currentSpaceSplitWordLength;
				}
				
				wrappedText = wrappedText.Insert(i, "...");
				i += 3;
			}
			else
			{

				// Past the line limit with ellipses on, i steps back until the removed width
				// covers the overflow and a non-space is reached, then "..." is inserted. In
				// either case only the text before i is returned.
				if(totalLines > maxLines && maxLines > 0)
				{
									
									if(addElipses)
				                    {
										
					float fEndSize = 0;
					if( font.GetCharacterInfo('.' ,out characterInfo))
					{
						fEndSize = characterInfo.width * 3f * textMesh.characterSize * scale.x * 0.1f;
					}
					
					float characterWidthToBeRemoved = currentWidth + fEndSize - maxWidth;

					if(characterWidthToBeRemoved > 0 )
					{
						for (int clip = i; clip > 0; clip--)
						{
							if (font.GetCharacterInfo(wrappedText[clip], out characterInfo))
							{	
								//Loosing elipses detection with local scaling
								characterWidthToBeRemoved -= characterInfo.width  * textMesh.characterSize * scale.x * 0.1f;
							}						
							if(characterWidthToBeRemoved <=0 && wrappedText[clip] != ' ')
							{
								break;
							}	
								
							i--;
						}
					}
					wrappedText = wrappedText.Insert(i, "...");
					i+=3;
				}
				
				if(font.dynamic)
				{
					textMesh.text = origText;
				}
					return wrappedText.ToString().Substring(0, i);
				}
				else if (wrappedText[i] == '\n')
				{
					totalLines++;				
					lastBreak = i;
					currentWidth = 0;
					trackingWidthOfCurrentSplitWord = false;
				}
				else
				{
					//Skip rich text tags, counting the width of quads
					if(wrappedText[i] == '<')
					{
						// tagWidth starts at zero because EvaluateTag only sets it for quad tags,
						// so other tags add no width.
						int skip = 0;
						float tagWidth = 0;
						bool open = false;
						string tag = string.Empty;
						bool evaluated = EvaluateTag(wrappedText, i, ref skip, ref tagWidth, ref open, out tag);
						tagWidth = tagWidth*textMesh.characterSize * scale.x * 0.1f;
						if(evaluated)
						{
							// A quad that overflows breaks after the last space if the word plus
							// quad fits a fresh line, otherwise directly before the quad. Past the
							// line limit nothing is inserted, and the next character reaches the
							// limit branch.
							if(tagWidth+currentWidth > maxWidth*1.0001f)
							{
								totalLines++;				
														//If tag pushes us over maxWidth edge, but there is no space in word (potentially letter wrap)
														if(totalLines <= maxLines || maxLines < 0)
								{
									//Ok, target breaking in making page overflow by at least (tagWidth - spaceWidth) as we cannot localy break at space if tag overflows border
									if(lastSpace > lastBreak && currentSpaceSplitWordLength+tagWidth < maxWidth*1.0001f)
									{
										currentWidth = currentSpaceSplitWordLength + tagWidth;
										currentSpaceSplitWordLength = 0;
										lengthCutFromCurrentLine = i - lastSpace;
										wrappedText.Insert(lastSpace+1, '\n');
										lastBreak = lastSpace+1;
										trackingWidthOfCurrentSplitWord = false;
										i++;
									}
									else
									{
										wrappedText.Insert(i, '\n');
										lastBreak = i;
										i++;
										trackingWidthOfCurrentSplitWord = false;
										currentWidth = tagWidth;
										lengthCutFromCurrentLine = 1;
									}
								}
							}
							else
							{
								currentWidth+=tagWidth;
								if(trackingWidthOfCurrentSplitWord)
								{
									currentSpaceSplitWordLength+=tagWidth;
								}
							}
							// Lands on the tag's last character; the loop moves on to the next one.
							i += skip - 1;
							continue;
						}
					}
					
					if(font.GetCharacterInfo(wrappedText[i], out characterInfo) )
					{
						float charWidth = characterInfo.width * textMesh.characterSize * scale.x * 0.1f;
						currentWidth += charWidth;
						if(trackingWidthOfCurrentSplitWord)
						{
							currentSpaceSplitWordLength += charWidth;
						}
						lengthCutFromCurrentLine++;
					}
					else
					{
						Debug.LogError(wrappedText[i]);
						Debug.LogWarning(i);
						if(font.GetCharacterInfo(wrappedText[i], out characterInfo))
						{
							Debug.LogError("wtf wtf");
						}
					}

					if (wrappedText[i] == ' ')
					{
						//split word
						lastSpace = i;
						currentSpaceSplitWordLength = 0;
						trackingWidthOfCurrentSplitWord = true;
					}

					// The 1.0001 factor lets a line run 0.01 percent past maxWidth before it
					// counts as overflowing.
					if (currentWidth > maxWidth*1.0001f)
					{
						totalLines++;				
						
						//If we exceed page width result is very undefined....
						//We cannot break more than 2 lines at a time
						
						if(totalLines <= maxLines || maxLines < 0)
						{
							if (lastSpace > lastBreak)
							{
								// For example, "ab cd" overflowing at d gets a break at index 3,
								// after the space, giving "ab \ncd". i moves from 4 to 5 and stays
								// on d, and the new line starts with the width of "cd".
								currentWidth = currentSpaceSplitWordLength;
								currentSpaceSplitWordLength = 0;
								lengthCutFromCurrentLine = i - lastSpace;
								wrappedText.Insert(lastSpace+1, '\n');
								lastBreak = lastSpace+1;
								trackingWidthOfCurrentSplitWord = false;
								i++;
							}
							else
							{
								// With no space on this line the word is split: i walks back,
								// subtracting glyph widths, until a hyphen fits. The cut-off
								// characters are measured again on the next line because the loop
								// revisits them.
								if(i > 0)
								{
									//INSERT -
									char breakHyphen = '-';
									float breakHyphenWidth = 0;
									if( font.GetCharacterInfo(breakHyphen,out characterInfo))
									{
										breakHyphenWidth = characterInfo.width* textMesh.characterSize * scale.x * 0.1f;
									}
									float allowedBreakWidthChange = currentWidth + breakHyphenWidth - maxWidth;
									
									bool breakHyphenizeLimit= false;
									if(allowedBreakWidthChange > 0)
									{
										breakHyphenizeLimit = true;
										for (int clip = i; clip > 0; clip--)
										{
											// The walk stops without a hyphen at an earlier line
											// break or when at most one character would stay on
											// the line.
											if(wrappedText[clip] == '\n' || lengthCutFromCurrentLine <= 1)
											{
												breakHyphenizeLimit = false;
												break;
											}
											if (font.GetCharacterInfo(wrappedText[clip], out characterInfo))
											{	
													allowedBreakWidthChange -= characterInfo.width* textMesh.characterSize * scale.x * 0.1f;
											}
											
											lengthCutFromCurrentLine--;
											if(lengthCutFromCurrentLine <= 1)
											{
												breakHyphenizeLimit = false;
												break;
											}
											
											if(allowedBreakWidthChange <=0 )
											{
												break;
											}	
												
											i--;
										}
									}
									
									if(breakHyphenizeLimit)
									{
										wrappedText = wrappedText.Insert(i, breakHyphen);
									}
								}
								
								// If at most one character fits on a line, the width is too small
								// to wrap, and the whole string is returned with the breaks made
								// so far.
								if(lengthCutFromCurrentLine <=1)
								{
									Debug.LogWarning("Width to small. Aborting...", textMesh.gameObject);
									if(font.dynamic)
									{
										textMesh.text = origText;
									}
									return wrappedText.ToString();
								}
									
								// The break goes right after i, so a hyphen inserted at i ends the
								// line as "-\n", the pair UndoMultilineTransform removes.
								i++;
								wrappedText.Insert(i, '\n');
								lastSpace = lastBreak = i;
								trackingWidthOfCurrentSplitWord = false;
								currentWidth = 0;
								lengthCutFromCurrentLine = 0;
							}
						}
						else
						{
							// Over the line limit, stepping back makes the next pass handle this
							// character in the limit branch, which truncates.
							i--;
						}
					}
				}
			}
		}
		
		if(font.dynamic)
		{
			textMesh.text = origText;
		}
		
		return wrappedText.ToString();
	}
	
	//Code matches all tags: opening: <tag properties=stuff>, closing </tag> or single tag <tag/>
	public static int SkipToEndOfTag(string text, int charIndex)
	{
		// Returns the offset from '<' to the closing '>', one less than the tag length, so "<b>"
		// gives 2 and adding it lands on the '>'. It returns 0 when no tag starts at charIndex or
		// none closes.
		int size = text.Length;
		int firstCutter = -1;
		int lastCutter = -1;
		int skip = 0;
		
		if(text[charIndex] == '<')
		{
			for(int i = charIndex; i+1 < size; i++)
			{
				if(text[i] == '<' &&	text[i+1] != '/')
				{
					//open				
					firstCutter = i;
				}
				else if(text[i] == '<' &&	text[i+1] == '/')
				{
					//close				
					firstCutter = i;
				}
				else
				{
					if(firstCutter >= 0 && text[i+1] == '>')
					{
						lastCutter = i+1;
						break;
					}
					if(text[i] == '/' && text[i-1] != '<' && text[i+1] != '>')
					{
						//close single
						lastCutter = i+1;
						break;
					}
				}
			}
			if(firstCutter >= 0 && lastCutter > firstCutter)
			{
				skip = lastCutter - firstCutter;
			}
		}
		
		return skip;
	}
	
	/// <summary>
	/// Returns true when a complete tag starts at charIndex. skip is then the full tag length
	/// ("&lt;b&gt;" and "&lt;/b&gt;" give 3 and 4), so skip - 1 takes the caller to its last
	/// character. tagWidth is set only for quad tags, from the size= number in unscaled glyph
	/// units: "&lt;quad size=32/&gt;" gives 32.
	/// </summary>
	public static bool EvaluateTag(StringBuilder text, int charIndex, ref int skip, ref float tagWidth, ref bool open, out string tag)
	{
		tag = string.Empty;
		int size = text.Length;
		int firstCutter = -1;
		int lastCutter = -1;
		bool evaluated = false;

		if(text[charIndex] == '<')
		{
			for(int i = charIndex; i+1 < size; i++)
			{
				if(text[i] == '<' &&	text[i+1] != '/')
				{
					//open				
					open = true;
					firstCutter = i;
				}
				else if(text[i] == '<' &&	text[i+1] == '/')
				{
					//close				
					firstCutter = i;
					open = false;
				}
				else
				{
					if(firstCutter >= 0 && text[i+1] == '>')
					{
						lastCutter = i+1;
						break;
					}
					if(firstCutter >= 0 && text[i] == '/' && text[i-1] != '<' && text[i+1] != '>')
					{
						open = false;
						//close single
						lastCutter = i+1;
						break;
					}
				}
			}
			if(firstCutter >= 0 && lastCutter > firstCutter)
			{
				skip = lastCutter - firstCutter +1;
				evaluated = true;
			}
			if(evaluated)
			{
				char[] buffor = new char[skip];
				text.CopyTo(firstCutter, buffor, 0, buffor.Length);
				tag = new string(buffor);
				float detectedTagWidth = 0;
				int sizeDataLength = 0;
				// The number after "size=" is read up to the first character that is neither a
				// digit nor '.', so "<quad size=32/>" parses "32".
				if(tag.Contains("size="))
				{
					int sizeStart = tag.IndexOf("size=")+5;
					for(int sizeIndex = sizeStart; sizeIndex < tag.Length; sizeIndex++)
					{
						char ch = tag[sizeIndex];
						if(ch == '0'|| ch == '1'|| ch == '2'|| ch == '3'|| ch == '4'|| ch == '5'|| ch == '6'|| ch == '7'|| ch == '8'|| ch == '9'|| ch == '.')
						{
							sizeDataLength++;
						}
						else
						{
							string sizeData = tag.Substring(sizeStart, sizeDataLength);
							detectedTagWidth = float.Parse(sizeData);
							break;
						}
					}
				}
				if(tag.Contains("quad"))
				{
					tagWidth = detectedTagWidth;
				}
			}
		}
		return evaluated;
	}
}
