/*
 * A count picker for selling. Setup takes a unit rate and a count range and starts at the maximum
 * count. The less and more buttons move the count in steps that grow with its size, clamped to the
 * range. Each change updates the count and total money labels. The sell button passes the rate and
 * count to the apply handler once, then closes the dialog. The rate is stored as two random parts
 * whose sum always equals the rate passed in.
 */
using System;
using Branovia.PotatoBaron.Library.Utils;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    public class ChooseCountDialog : Dialog
    {
        [SerializeField] private Button _closeButton;

        [SerializeField] private LocalizedText _rateText;

        [SerializeField] private string _rateTextKey;

        [SerializeField] private LocalizedText _countText;

        [SerializeField] private string _countTextKey;

        [SerializeField] private LocalizedText _moneyText;

        [SerializeField] private string _moneyTextKey;

        [SerializeField] private Button _lessButton;
        [SerializeField] private Button _moreButton;

        [SerializeField] private Button _sellButton;
        [SerializeField] private Button _cancelButton;

        private ApplyHandler _onApply;

        /// <summary>
        /// _rate1 and _rate2 are set only in Setup; every use adds them back together.
        /// </summary>
        private long _rate1; 
        private long _rate2;

        private long _minCount;
        private long _maxCount;

        private long _count;

        private bool _active;

        protected override void Start()
        {
            base.Start();

            _closeButton.onClick.AddListener(Hide);

            // _active is cleared before the handler runs, so a second click before Hide completes
            // does nothing. SetApplyHandler must be called before this button can be clicked,
            // since _onApply is invoked without a null check.
            _sellButton.onClick.AddListener(() =>
            {
                if (_active)
                {
                    _active = false;

                    _onApply(_rate1 + _rate2, _count);

                    Hide();
                }
            });

            _cancelButton.onClick.AddListener(() =>
            {
                // Cancel resets the count to the minimum without closing.
                _count = _minCount;
                OnCountChanged();
            });

            _lessButton.onClick.AddListener(Less);
            _moreButton.onClick.AddListener(More);
        }

        public ChooseCountDialog Setup(long rate, long minCount, long maxCount)
        {
            // Splits the rate so _rate2 = rate - _rate1. For example, with rate 100 the random
            // part is drawn using an upper argument of 90, and the two parts still add up to 100
            // for the text and the money shown.
            _rate1 = MathA.Random(1, (long)(rate * 0.9f));
            _rate2 = rate - _rate1;

            _rateText.SetText(_rateTextKey, rate);

            _minCount = minCount;
            _maxCount = maxCount;

            // Starts at the maximum count, so the first total shown is the largest possible sale.
            _count = _maxCount;

            OnCountChanged();

            return this;
        }

        public ChooseCountDialog SetApplyHandler(ApplyHandler onApply)
        {
            _onApply = onApply;
            return this;
        }

        public override void Show(RectTransform parentTransform)
        {
            base.Show(parentTransform);
            // Set after base.Show so the sell button works only while the dialog is shown.
            _active = true;
        }

        public override void Hide()
        {
            _active = false;
            base.Hide();
        }

        private void OnCountChanged()
        {
            _countText.SetText(_countTextKey, _count);

            // Total money is count times the full rate; for example, 30 items at rate 100 show
            // 3000.
            var money = _count * (_rate1 + _rate2);

            _moneyText.SetText(_moneyTextKey, money);
        }

        /// <summary>
        /// The step is the power of ten just below the count, so 7 goes to 8, 47 goes to 57, 100
        /// goes to 200 and 5000 goes to 6000; the result is then clamped to _maxCount.
        /// </summary>
        private void More()
        {
            if (_count < 10)
            {
                _count += 1;
            }
            else if (_count < 100)
            {
                _count += 10;
            }
            else if (_count < 1000)
            {
                _count += 100;
            }
            else if (_count < 10000)
            {
                _count += 1000;
            }
            else if (_count < 100000)
            {
                _count += 10000;
            }
            else if (_count < 1000000)
            {
                _count += 100000;
            }
            else if (_count < 10000000)
            {
                _count += 1000000;
            }
            else if (_count < 100000000)
            {
                _count += 10000000;
            }
            else 
            {
                _count += 100000000;
            }

            _count = Math.Min(_count, _maxCount);

            OnCountChanged();
        }

        private void Less()
        {
            // The bounds use <= so that stepping down from a power of ten uses the smaller step:
            // 10 goes to 9, 100 goes to 90 and 1000 goes to 900. In contrast, More takes 90 to
            // 100. The result is then clamped to _minCount.
            if (_count <= 10)
            {
                _count -= 1;
            }
            else if (_count <= 100)
            {
                _count -= 10;
            }
            else if (_count <= 1000)
            {
                _count -= 100;
            }
            else if (_count <= 10000)
            {
                _count -= 1000;
            }
            else if (_count <= 100000)
            {
                _count -= 10000;
            }
            else if (_count <= 1000000)
            {
                _count -= 100000;
            }
            else if (_count <= 10000000)
            {
                _count -= 1000000;
            }
            else if (_count <= 100000000)
            {
                _count -= 10000000;
            }
            else 
            {
                _count -= 100000000;
            }

            _count = Math.Max(_count, _minCount);

            OnCountChanged();
        }

        public delegate void ApplyHandler(long rate, long count);
    }
}
