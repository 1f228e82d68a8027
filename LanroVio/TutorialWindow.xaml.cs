/*
 * Shows a slide-by-slide tutorial built from numbered PNG resources, then records in the user XML
 * config that the tutorial has been shown. The constructor scales the window for the screen DPI,
 * scans the resources into UriList and shows the first slide. The Return and Next buttons move
 * ImageNo and call ShowImage, which slides the new image in and hides whichever button has reached
 * an end. Closing always passes through the FormFadeOut storyboard first, with CloseCompleted
 * letting the second close go through.
 */
using UINotifier.Helper;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using XMLConfig;
namespace LanroVio
{
    /// <summary>
    /// TutorialWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TutorialWindow
    {
        /// <summary>
        /// Set only by FormFadeOut_Completed; while false, winTutorial_Closing cancels each close
        /// request and starts the fade instead.
        /// </summary>
        private bool CloseCompleted = false;
        /// <summary>
        /// Zero-based index into UriList of the slide now shown in Image2.
        /// </summary>
        private int ImageNo = 0;
        /// <summary>
        /// Count of slides found by CheckImageFile, so the last valid ImageNo is MaxImageNo - 1.
        /// </summary>
        private int MaxImageNo = 0; 
        private List<Uri> UriList; 
        // A storyboard named in the window's resources gets no field of its own.
        private Storyboard FormFadeOut => (Storyboard)FindResource("FormFadeOut");
        public TutorialWindow()
        {
            InitializeComponent();
            InitializeScreen();
            CheckImageFile();
            ShowImage(false);
        } 
        private void InitializeScreen()
        {
            var dpiX = WindowHelper.GetScreenDpiX();
            // Undoes system DPI scaling; at 144 DPI the scale is 96/144 ≈ 0.667, so a 600-wide
            // window becomes 400.
            double deviceScale = 96d / dpiX;
            this.Width = Width * (deviceScale);
            this.Height = Height * (deviceScale);

            GridScaleTransform.ScaleX = deviceScale;
            GridScaleTransform.ScaleY = deviceScale;
        }

        private void FormFadeOut_Completed(object sender, EventArgs e)
        {
            CloseCompleted = true;
            Close(); 
        }

        private void winTutorial_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CloseCompleted == false)
            {
                // The close is cancelled here and repeated by FormFadeOut_Completed once the fade
                // ends.
                FormFadeOut.Begin();
                e.Cancel = true;
            }
        } 

        private void winTutorial_Closed(object sender, EventArgs e)
        {
            UserXMLParser.GetInstance.UpdateXMLConfig("tutorialAnimation", "True");
        }

        private void ButtonEnd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        private void ButtonExit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        } 
        private void ShowImage(bool isNext)
        {
            // Only the first call finds Image2 empty, and it shows slide 0 without animation.
            if (Image2.Source == null)
            {
                BitmapImage bitmap2 = new BitmapImage();
                bitmap2.BeginInit();
                bitmap2.UriSource = UriList[0];
                bitmap2.EndInit();
                Image2.Source = bitmap2;
            }
            else
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // Image1 keeps the slide being left: the one before ImageNo when moving forward,
                // the one after it when moving back.
                if (isNext == true) bitmap.UriSource = UriList[ImageNo - 1];
                else bitmap.UriSource = UriList[ImageNo + 1];
                bitmap.EndInit();
                Image1.Source = bitmap;

                BitmapImage bitmap2 = new BitmapImage();
                bitmap2.BeginInit();
                bitmap2.UriSource = UriList[ImageNo];
                bitmap2.EndInit();
                Image2.Source = bitmap2;

                DoubleAnimation translateTransformAnimation = new DoubleAnimation
                {
                    From = 600 * (isNext == true ? 1 : -1),
                    To = 0,
                    Duration = new System.Windows.Duration(TimeSpan.FromSeconds(1))
                };
                CubicEase cE = new CubicEase();
                cE.EasingMode = EasingMode.EaseOut;
                translateTransformAnimation.EasingFunction = cE;
                Storyboard storyboard = new Storyboard();
                Storyboard.SetTarget(translateTransformAnimation, Image2);
                Storyboard.SetTargetProperty(translateTransformAnimation, new System.Windows.PropertyPath("RenderTransform.(TranslateTransform.X)"));
                storyboard.Children.Add(translateTransformAnimation);
                storyboard.Begin();
            }

            if (ImageNo <= 0)
            {
                ImageNo = 0;
                ButtonReturn.Visibility = System.Windows.Visibility.Hidden;
            }
            // With three slides, ImageNo reaching 2 hides Next.
            if (ImageNo >= MaxImageNo - 1)
            {
                ImageNo = MaxImageNo - 1;
                ButtonNext.Visibility = System.Windows.Visibility.Hidden;
            } 

        } 
        private void ButtonReturn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stepping back always leaves a later slide, so Next can be shown again.
            ButtonNext.Visibility = System.Windows.Visibility.Visible;
            if (ImageNo <= 0)
            {
                ImageNo = 0;
                ButtonReturn.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            ImageNo--;
            ShowImage(false); 

        }

        private void ButtonNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ButtonReturn.Visibility = System.Windows.Visibility.Visible;
            if(ImageNo >=  MaxImageNo - 1)
            {
                ImageNo = MaxImageNo - 1;
                ButtonNext.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            ImageNo++;
            ShowImage(true); 
        }

        private void CheckImageFile()
        {
            MaxImageNo = 0;
            UriList = new List<Uri>();
            // Tries 1.png, 2.png and so on, stopping at the first number whose resource fails to
            // load or after 1000 slides.
            for (int i = 0; i < 1000; i++)
            {
                try
                {
                    BitmapImage bitmap = new BitmapImage(); 
                    bitmap.BeginInit(); 
                    bitmap.UriSource = new Uri("pack://application:,,,/Resources/Tutorial/" + (i + 1).ToString() + ".png");
                    bitmap.EndInit(); 
                    UriList.Add(bitmap.UriSource);
                    // After the first success MaxImageNo is 1; it ends up as the count of
                    // consecutive files found.
                    MaxImageNo = i + 1;
                }
                catch
                {
                    break;
                }
            }
        }
    }
}
