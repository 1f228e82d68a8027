/*
 * Plain holder of app values; zoom starts at 1.0, others default.
 */
namespace ObnoVan.Model
{
    public class AppValue
    {
        public int ShowBlogAdviceNumber { get; set; }

        public bool ShowRecommendation { get; set; }

        public double SliderZoomValue { get; set; } = 1.0;
    }
}
