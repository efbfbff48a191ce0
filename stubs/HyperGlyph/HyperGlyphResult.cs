// Stand-in for HyperGlyph's HyperGlyphResult: the best matching glyph, its score (0..1) and the stroke's screen bounds.
using UnityEngine;

public class HyperGlyphResult
{
	public string glyphname;
	public float score;
	public Rect bounds;
}
