// Stand-in for 2D Toolkit's tk2dSprite (a plain sprite), written from the callers; everything the
// callers use is on tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
