/*
 * Checks rules held by the app's version parsing, image file filtering, corner radius modifiers,
 * image info and default sprite, all without a server. Each test builds its inputs inline and
 * asserts on the returned values. The modifier test shares one GameObject and Image across all
 * modifiers, so it clears the Image's verticesDirty flag before each edge change.
 */
using System;
using System.Linq;
using System.Reflection;
using App.Managers;
using App.Services;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The rules that the app's own code holds and that need no server.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ParseXMLReadsTheVersionFile()
        {
            var info = DataManager.ParseXML("<app><version>1.2.0</version><url>http://127.0.0.1/get</url></app>");
            Assert.Equal(new Version(1, 2, 0), info.Version);
            Assert.Equal("http://127.0.0.1/get", info.DownloadLink);

            // A document with no version element must throw ArgumentNullException instead of
            // returning info without a version.
            Assert.Throws<ArgumentNullException>(() => DataManager.ParseXML("<app><url>u</url></app>"));
        }

        [Fact]
        public void GetImageFilesKeepsPngJpgAndGifInOrder()
        {
            // Extension matching ignores case, so "b.PNG" is kept, but ".jpeg" is dropped because
            // only png, jpg and gif count; input order is preserved.
            var files = ImageService.GetImageFiles(new[] { "b.PNG", "a.txt", "c.jpg", "d.jpeg", "e.gif" });
            Assert.Equal(new[] { "b.PNG", "c.jpg", "e.gif" }, files.Select(f => f.Name));
        }

        [Fact]
        public void ModifiersCalculateTheirRadii()
        {
            var rect = new Rect(0, 0, 200, 80);
            var gameObject = new GameObject();
            Image image = gameObject.AddComponent<Image>();

            // On a 200 by 80 rect the round modifier gives 40 at each corner, half the shorter
            // side (80 / 2).
            Assert.Equal(new Vector4(40, 40, 40, 40), gameObject.AddComponent<RoundModifier>().CalculateRadius(rect));

            var uniform = gameObject.AddComponent<UniformModifier>();
            uniform.Radius = 10;
            Assert.Equal(new Vector4(10, 10, 10, 10), uniform.CalculateRadius(rect));

            var free = gameObject.AddComponent<FreeModifier>();
            free.Radius = new Vector4(10, 30, 40, 20);
            Assert.Equal(new Vector4(10, 30, 40, 20), free.CalculateRadius(rect));

            var edge = gameObject.AddComponent<OnlyOneEdgeModifier>();
            edge.Radius = 5;
            // Entry i holds the expected corners for edge enum value i, and the fifth value rounds
            // no corner.
            var expected = new[] { new Vector4(5, 5, 0, 0), new Vector4(0, 0, 5, 5), new Vector4(5, 0, 0, 5), new Vector4(0, 5, 5, 0), new Vector4(0, 0, 0, 0) };
            for (int side = 0; side < expected.Length; side++)
            {
                // Clearing the flag first means the next assert proves that setting Side itself
                // marked the image's vertices dirty.
                image.verticesDirty = false;
                edge.Side = (OnlyOneEdgeModifier.ProceduralImageEdge)side;
                Assert.True(image.verticesDirty);
                Assert.Equal(expected[side], edge.CalculateRadius(rect));
            }

            // Display names come from each type's ModifierID attribute, compared in the order the
            // types are listed.
            Assert.Equal(new[] { "Free", "Only One Edge", "Round", "Uniform" },
                new[] { typeof(FreeModifier), typeof(OnlyOneEdgeModifier), typeof(RoundModifier), typeof(UniformModifier) }
                    .Select(t => t.GetCustomAttribute<ModifierID>().Name));
        }

        [Fact]
        public void ProceduralImageInfoNormalisesItsValues()
        {
            // Width takes the absolute value (-120 becomes 120), and negative fall-off, pixel size
            // and border clamp to 0, while the radius stays as given, negatives included.
            var info = new ProceduralImageInfo(-120, 40, -1, -2, new Vector4(-1, 2, 3, 4), -5);
            Assert.Equal(120, info.width);
            Assert.Equal(40, info.height);
            Assert.Equal(0, info.fallOffDistance);
            Assert.Equal(0, info.pixelSize);
            Assert.Equal(0, info.borderWidth);
            Assert.Equal(new Vector4(-1, 2, 3, 4), info.radius);
        }

        [Fact]
        public void EmptySpriteLoadsTheDefaultSprite()
        {
            Sprite sprite = EmptySprite.Get();
            // The default sprite is found by this name, and IsEmptySprite must recognise it.
            Assert.Equal("procedural_ui_image_default_sprite", sprite.name);
            Assert.True(EmptySprite.IsEmptySprite(sprite));
        }
    }
}
