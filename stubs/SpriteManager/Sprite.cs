// Stand-in for SpriteManager 2's Sprite (Above and Beyond Software): a single still sprite. Everything the
// scripts use (width, height, SetSize, offset, color, SetColor, drawLayer) is in SpriteBase.
public class Sprite : SpriteBase {
}
