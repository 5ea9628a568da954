/*
 * On Awake, sends one purchase-limit query per limited shop product for SVO.user_id and sets up
 * each product's button from the answer. For each query, the first callback greys the button out
 * with a message; the second makes it clickable. A click opens a yes/no confirm dialog, and "yes"
 * closes it and calls m_purchaser with a fixed product index. The purchase callback credits the
 * returned coin amount to m_active when one is assigned, then greys the button out. All six blocks
 * follow this pattern and differ only in proxy, button, index and text.
 */
using UnityEngine;


public class CaltavexShopLimitCtrl : MonoBehaviour
{
    [SerializeField]
    private CaltavexShopContentCtrl m_HalfMonthBoostButton;

    [SerializeField]
    private CaltavexShopContentCtrl m_LimitButton;

    [SerializeField]
    private CaltavexShopContentCtrl m_MonthLimitButton;

    [SerializeField]
    private CaltavexShopContentCtrl m_MitamaButton;

    [SerializeField]
    private CaltavexShopContentCtrl m_OnceGoldLimitButton;

    [SerializeField]
    private CaltavexShopContentCtrl m_StartPackageButton;

    [SerializeField]
    private Purchaser m_purchaser;

    [SerializeField]
    private ActiveGoldCoinCtrl m_active;

    private void Awake()
    {
        // The first callback receives two date strings read as yyyyMMdd by fixed Substring
        // offsets. A string shorter than eight characters throws ArgumentOutOfRangeException, and
        // non-digit characters throw FormatException.
        HalfMonthBoostProxy.Select_Call(SVO.user_id, delegate(string lastday, string limitday)
        {
            System.DateTime dateTime = new System.DateTime(int.Parse(lastday.Substring(0, 4)), int.Parse(lastday.Substring(4, 2)), int.Parse(lastday.Substring(6, 2)), 0, 0, 0);
            System.DateTime dateTime2 = new System.DateTime(int.Parse(limitday.Substring(0, 4)), int.Parse(limitday.Substring(4, 2)), int.Parse(limitday.Substring(6, 2)), 0, 0, 0);
            // Both dates are built at midnight, so the difference is a whole number of calendar
            // days; for example, limitday five days after lastday gives a Days value of 5.
            System.TimeSpan timeSpan = dateTime2 - dateTime;
            m_HalfMonthBoostButton.deactiveButton("앞으로 " + timeSpan.Days.ToString() + "일 남았습니다.");
        }, delegate
        {
            // The second callback makes the button purchasable; nothing in this script sets the
            // button's state until one of the two callbacks runs.
            m_HalfMonthBoostButton.activeButton(delegate
            {
                // The left button image is set before OpenRq so that the dialog opens with it
                // already applied.
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "14일 정액제 구매", "구매 즉시 [금화 400개]가 지급되며\n구매한 날 포함 14일 동안 매일 접속하면 [휘앵석 25개]가 지급됩니다.\n\n※ 접속하지 않은 날은 휘앵석을 받을 수 없습니다.\n※ 정액제 적용이 끝난 이후에 재구매할 수 있습니다.\n\n[14일 정액제] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    // "No" only closes the dialog; no purchase or state change happens.
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    // Product index 7 belongs to this half-month product; the indexes 7 to 12
                    // below must stay paired with the buttons and dialog texts they sit next to.
                    m_purchaser.OnBtnPurchaseClicked(7, delegate (int coin)
                    {
                        // m_active is optional, so coins are credited only when it is assigned;
                        // the button is greyed out either way.
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        // After a purchase the message uses a fixed day count rather than dates
                        // from the server, so it can differ from what the select path would show
                        // later.
                        m_HalfMonthBoostButton.deactiveButton("앞으로 13일 남았습니다.");
                    });
                });
            });
        });
        // The buyday argument is not read; any call of this callback greys the button out until
        // next month's reset.
        MonthLimitProductProxy.Select_Call(SVO.user_id, delegate (string buyday)
        {
            m_MonthLimitButton.deactiveButton("다음달 1일 오전 4시부터 재구매 가능합니다.");
        }, delegate
        {
            m_MonthLimitButton.activeButton(delegate
            {
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "금화 보너스 패키지 구매", "구매 즉시 [금화 6000개]가 지급됩니다.\n\n※ 금화 보너스 패키지는 매월 1회까지 구매할 수 있습니다.\n※ 매월 1일 오전 4시에 구매 횟수가 초기화됩니다.\n\n[금화 보너스 패키지] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    // Index 8 for the monthly gold package; the button is greyed out with the same
                    // message the select path uses.
                    m_purchaser.OnBtnPurchaseClicked(8, delegate (int coin)
                    {
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        m_MonthLimitButton.deactiveButton("다음달 1일 오전 4시부터 재구매 가능합니다.");
                    });
                });
            });
        });
        // Same monthly pattern as above, for the mitama package button with purchase index 10.
        MitamaProxy.Select_Call(SVO.user_id, delegate (string buyday)
        {
            m_MitamaButton.deactiveButton("다음달 1일 오전 4시부터 재구매 가능합니다.");
        }, delegate
        {
            m_MitamaButton.activeButton(delegate
            {
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "극 미타마 패키지 구매", "구매 즉시 [금화 1800개]가 지급되며\n선물함으로[극 미타마 1개]가 지급됩니다.\n\n※ 극 미타마 패키지는 매월 1회까지 구매할 수 있습니다.\n※ 매월 1일 오전 4시에 구매 횟수가 초기화됩니다.\n\n[극 미타마 패키지] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    m_purchaser.OnBtnPurchaseClicked(10, delegate (int coin)
                    {
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        m_MitamaButton.deactiveButton("다음달 1일 오전 4시부터 재구매 가능합니다.");
                    });
                });
            });
        });
        // The once-only products' first callbacks take no arguments and grey the button out for
        // good.
        OnceLimitProductProxy.Select_Call(SVO.user_id, delegate
        {
            m_LimitButton.deactiveButton("더이상 구매하실 수 없습니다.");
        }, delegate
        {
            m_LimitButton.activeButton(delegate
            {
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "부임 기념 패키지 구매", "구매 즉시 [금화 5100개]가 지급되며\n선물함으로[부임 기념 소집서 1개]가 지급됩니다.\n\n※ [부임 기념 소집서]는 교환소에서 UR, SR 미츠루기와 교환할 수 있는 아이템입니다.\n※ 부임 기념 패키지는 계정당 1회만 구매할 수 있습니다.\n\n[부임 기념 패키지] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    // Index 9 for the one-time commemorative package.
                    m_purchaser.OnBtnPurchaseClicked(9, delegate (int coin)
                    {
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        m_LimitButton.deactiveButton("더이상 구매하실 수 없습니다.");
                    });
                });
            });
        });
        // One-time gold package, purchase index 11, same flow as the block above.
        OnceGoldLimitProxy.Select_Call(SVO.user_id, delegate
        {
            m_OnceGoldLimitButton.deactiveButton("더이상 구매하실 수 없습니다.");
        }, delegate
        {
            m_OnceGoldLimitButton.activeButton(delegate
            {
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "백화요란 패키지 구매", "구매 즉시 [금화 6100개]가 지급됩니다.\n\n※ 백화요란 패키지는 1회만 구매할 수 있습니다.\n\n[백화요란 패키지] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    m_purchaser.OnBtnPurchaseClicked(11, delegate (int coin)
                    {
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        m_OnceGoldLimitButton.deactiveButton("더이상 구매하실 수 없습니다.");
                    });
                });
            });
        });
        // Starter package, purchase index 12; its first callback takes no arguments, like the
        // other one-time blocks.
        StartPackageProxy.Select_Call(SVO.user_id, delegate
        {
            m_StartPackageButton.deactiveButton("더이상 구매하실 수 없습니다.");
        }, delegate
        {
            m_StartPackageButton.activeButton(delegate
            {
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "초보자 패키지 구매", "구매 즉시 [금화 1050개]가 지급되며\n선물함으로 [죠이즈미 마사무네 2명],[쿠와나 고우 2명],[고오 요시미츠 2명]이 지급됩니다.\n\n※ 초보자 패키지는 1회만 구매할 수 있습니다.\n* 이미 미츠루기를 보유하고 있다면, 미타마로 지급됩니다.\n\n[초보자 패키지] 상품을 구매하시겠습니까?", true, "아니요", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, null, null, true, "예", delegate
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    // After the starter purchase, the button is greyed out with the same permanent
                    // message the select path uses.
                    m_purchaser.OnBtnPurchaseClicked(12, delegate (int coin)
                    {
                        if (m_active != null)
                        {
                            m_active.GrantCredits(coin);
                        }
                        m_StartPackageButton.deactiveButton("더이상 구매하실 수 없습니다.");
                    });
                });
            });
        });
    }
}
