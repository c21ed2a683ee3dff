/*
 * Combines a row of tab titles, a sliding cursor bar and a ViewPager of fragments in one
 * LinearLayout inflated from slide_view_pager. Initialize must be called after construction. It
 * builds one equal-width TextView per title, sizes the cursor to one tab width, and attaches a
 * BaseFragmentPagerAdapter and the paging handlers. Tapping a title jumps the pager to the
 * matching page, selecting a page hides the keyboard, and scroll events slide the cursor with a
 * TranslateAnimation whose start point comes from pageCurrIndex and pageCurrOffset. Dispose
 * detaches those handlers before disposing the child views.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace Base.Droid.CustomViews
{
    public class SlideViewPager : LinearLayout
    {
        private Context context;

        private View cursor;
        private View underLine;
        /// <summary>
        /// Gap on each side of the cursor within a tab; as Initialize computes it, the value is 0.
        /// </summary>
        private int cursorOffset;
        private int cursorWidth;
        /// <summary>
        /// Page the cursor last settled on. It is used with pageCurrOffset, the last scroll
        /// fraction, as the start point of each cursor animation.
        /// </summary>
        private int pageCurrIndex;
        private float pageCurrOffset;

        // UI
        private LinearLayout layoutTitle;
        private Android.Support.V4.View.ViewPager viewPager;

        #region Constructors
        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java instance; no child views are looked
        /// up on this path.
        /// </summary>
        protected SlideViewPager(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer) { }

        public SlideViewPager(Context context)
            : this(context, null)
        {
        }
                
        public SlideViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.context = context;

            // Attaches the layout to this view, so the FindViewById calls below search its new
            // children.
            View.Inflate(context, Resource.Layout.slide_view_pager, this);

            layoutTitle = FindViewById<LinearLayout>(Resource.Id.slide_view_pager_title_container);
            cursor = FindViewById<View>(Resource.Id.slide_view_pager_cursor);
            underLine = FindViewById<View>(Resource.Id.slide_view_pager_under_line);
            viewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.slide_view_pager_viewpager);
        }


        protected override void Dispose(bool disposing)
        {
            // Handlers are removed before the views are disposed, so no event reaches a disposed
            // view.
            if (viewPager != null)
            {
                viewPager.PageSelected -= viewPager_PageSelected;
                viewPager.PageScrolled -= viewPager_PageScrolled;
            }

            if (layoutTitle != null)
            {
                for (int i = 0; i < layoutTitle.ChildCount; i++)
                {
                    // Each title child is cast to TextView, which matches what Initialize adds.
                    TextView tv = (TextView)layoutTitle.GetChildAt(i);

                    if (tv != null)
                    {
                        tv.Click -= titleView_Click;
                    }
                }
            }

            BaseDisposeMethods.DisposeView(layoutTitle);
            BaseDisposeMethods.DisposeView(cursor);
            BaseDisposeMethods.DisposeView(underLine);
            BaseDisposeMethods.DisposeView(viewPager);

            base.Dispose(disposing);
        }
        #endregion


        public void Initialize(List<string> titleList, FragmentManager fm, List<Android.Support.V4.App.Fragment> fragmentList, int slideViewPagerWidth, Android.Graphics.Color color)
        {
            try
            {
                // Nothing is built when either list is null or empty. Titles map to page indices
                // in titleView_Click, so the two lists are expected to line up by position.
                if (titleList == null || titleList.Count == 0 || fragmentList == null || fragmentList.Count == 0)
                {
                    return;
                }
                
                for (int i = 0; i < titleList.Count; i++)
                {
                    // UI
                    TextView titleView = new TextView(this.context);

                    titleView.SetTextViewTextAppearance(Resource.Style.TextViewSlideViewPager, context);
                    titleView.Text = titleList[i];

                    // set color
                    titleView.SetTextColor(color);

                    // set onClickListener
                    ViewHolder viewHolder = new ViewHolder();
                    // Every title's holder references the same title list, which the click handler
                    // searches to find the page index.
                    viewHolder.titleList = titleList;

                    titleView.Tag = viewHolder;
                    titleView.Click += titleView_Click;

                    titleView.Gravity = GravityFlags.Center;
                    titleView.SetPadding(0, 5, 0, 5);

                    // The theme-aware GetDrawable overload is used only on API 21 and later.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                        titleView.Background = Resources.GetDrawable(Resource.Drawable.custom_slide_view_pager_title, context.Theme);
                    else
                        titleView.Background = Resources.GetDrawable(Resource.Drawable.custom_slide_view_pager_title);

                    // Width 0 with weight 1 gives each title an equal share of the row.
                    LinearLayout.LayoutParams txtParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
                    txtParams.Width = 0;
                    txtParams.Weight = 1;
                    txtParams.Gravity = GravityFlags.Center;

                    layoutTitle.AddView(titleView, txtParams);
                }

                // slideViewPagerWidth is in pixels and integer division drops the remainder. For
                // example, 900 with 3 titles gives cursorWidth 300 and cursorOffset (300 - 300) >>
                // 1 = 0.
                cursorWidth = slideViewPagerWidth / titleList.Count;
                cursorOffset = ((slideViewPagerWidth / titleList.Count) - cursorWidth) >> 1;

                // The cursor is 10 px tall.
                LinearLayout.LayoutParams cursorParams = new LinearLayout.LayoutParams(cursorWidth, 10);
                cursor.LayoutParameters = cursorParams;

                // UI Set ViewPager
                viewPager.Adapter = new BaseFragmentPagerAdapter(fm, fragmentList);
                // pageCurrIndex is reset to match the first page, so the first scroll animates
                // from tab 0.
                viewPager.SetCurrentItem(0, true);
                pageCurrIndex = 0;

                // Subscribed only after the adapter and the first page are set.
                viewPager.PageSelected += viewPager_PageSelected;
                viewPager.PageScrolled += viewPager_PageScrolled;

            }
            catch (Exception ex)
            {
                // Exceptions are caught and discarded, so Initialize returns normally even if
                // setup stopped partway.
                ex.ToString();
            }
        }

        private void titleView_Click(object sender, EventArgs e)
        {
            TextView tv = sender as TextView;
            ViewHolder viewHolder = tv.Tag as ViewHolder;

            // Finds the first title whose text equals the tapped view's text, so duplicate titles
            // resolve to the first page. When nothing matches, the pager goes to page 0. Both
            // jumps are made without smooth scrolling.
            int i = 0;
            for (i = 0; i < viewHolder.titleList.Count; i++)
            {
                if (tv.Text == viewHolder.titleList[i])
                    break;
            }

            if (i >= viewHolder.titleList.Count)
            {
                viewPager.SetCurrentItem(0, false);
                return;
            }

            viewPager.SetCurrentItem(i, false);
        }

        private void viewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Every page selection hides the soft keyboard for this view's window.
            BaseMiscMethods.HideKeyboard(context, this.WindowToken);
        }

        private void viewPager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            try
            {
                // Distance between the starts of adjacent tabs, which is 300 in the 900-wide,
                // three-title example.
                int cursorWidthEx = (cursorOffset << 1) + cursorWidth;
                Animation animation = null;

                // Scrolling back: if the last offset was 0, the animation starts at the settled
                // index; otherwise it starts at the last fractional position. pageCurrIndex moves
                // back only once the offset reaches 0.
                if (pageCurrIndex > e.Position)
                {
                    if (pageCurrOffset == 0)
                        animation = new TranslateAnimation(pageCurrIndex * cursorWidthEx, (e.Position + e.PositionOffset) * cursorWidthEx, 0f, 0f);
                    else
                        animation = new TranslateAnimation((e.Position + pageCurrOffset) * cursorWidthEx, (e.Position + e.PositionOffset) * cursorWidthEx, 0f, 0f);

                    if (e.PositionOffset == 0)
                        pageCurrIndex = e.Position;
                }
                else if (pageCurrIndex == e.Position)
                {
                    // Dragging within the settled page. For example, going from offset 0 to 0.5 on
                    // page 0 moves the cursor from 0 to 150 px.
                    animation = new TranslateAnimation((pageCurrIndex + pageCurrOffset) * cursorWidthEx, (pageCurrIndex + e.PositionOffset) * cursorWidthEx, 0f, 0f);

                }
                else if (pageCurrIndex < e.Position)
                {
                    // The position has jumped past the settled page: the cursor animates to the
                    // new page's start and that page becomes the settled index.
                    animation = new TranslateAnimation((pageCurrIndex + pageCurrOffset) * cursorWidthEx, e.Position * cursorWidthEx, 0f, 0f);
                    pageCurrIndex = e.Position;
                }

                // Stored so the next event starts its animation where this one ended.
                pageCurrOffset = e.PositionOffset;

                // FillAfter keeps the cursor at the end point after the 300 ms run, because a
                // TranslateAnimation does not move the view's actual position.
                animation.FillAfter = true;
                animation.Duration = 300;

                cursor.StartAnimation(animation);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Sets how many pages on each side of the current one the ViewPager keeps created.
        /// </summary>
        public void SetPagerOffsetLimited(int offset)
        {
            viewPager.OffscreenPageLimit = offset;
        }

        /// <summary>
        /// Lets the title click handler reach the title list from the view's Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public List<string> titleList;
        }
    }
}
