#pragma warning disable 1591

namespace ParkingMania.Android {
	
	
	/// <summary>Resource designer</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues() {
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f010000
			public const int adSize = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int adSizes = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int adUnitId = 2130771970;
			
			// aapt resource value: 0x7f010018
			public const int buyButtonAppearance = 2130771992;
			
			// aapt resource value: 0x7f010015
			public const int buyButtonHeight = 2130771989;
			
			// aapt resource value: 0x7f010017
			public const int buyButtonText = 2130771991;
			
			// aapt resource value: 0x7f010016
			public const int buyButtonWidth = 2130771990;
			
			// aapt resource value: 0x7f010004
			public const int cameraBearing = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int cameraTargetLat = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int cameraTargetLng = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int cameraTilt = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int cameraZoom = 2130771976;
			
			// aapt resource value: 0x7f01002c
			public const int confirm_logout = 2130772012;
			
			// aapt resource value: 0x7f010026
			public const int done_button_background = 2130772006;
			
			// aapt resource value: 0x7f010024
			public const int done_button_text = 2130772004;
			
			// aapt resource value: 0x7f010012
			public const int environment = 2130771986;
			
			// aapt resource value: 0x7f010021
			public const int extra_fields = 2130772001;
			
			// aapt resource value: 0x7f01002d
			public const int fetch_user_info = 2130772013;
			
			// aapt resource value: 0x7f010014
			public const int fragmentMode = 2130771988;
			
			// aapt resource value: 0x7f010013
			public const int fragmentStyle = 2130771987;
			
			// aapt resource value: 0x7f010031
			public const int is_cropped = 2130772017;
			
			// aapt resource value: 0x7f01002e
			public const int login_text = 2130772014;
			
			// aapt resource value: 0x7f01002f
			public const int logout_text = 2130772015;
			
			// aapt resource value: 0x7f010003
			public const int mapType = 2130771971;
			
			// aapt resource value: 0x7f01001b
			public const int maskedWalletDetailsBackground = 2130771995;
			
			// aapt resource value: 0x7f01001d
			public const int maskedWalletDetailsButtonBackground = 2130771997;
			
			// aapt resource value: 0x7f01001c
			public const int maskedWalletDetailsButtonTextAppearance = 2130771996;
			
			// aapt resource value: 0x7f01001a
			public const int maskedWalletDetailsHeaderTextAppearance = 2130771994;
			
			// aapt resource value: 0x7f01001f
			public const int maskedWalletDetailsLogoImageType = 2130771999;
			
			// aapt resource value: 0x7f01001e
			public const int maskedWalletDetailsLogoTextColor = 2130771998;
			
			// aapt resource value: 0x7f010019
			public const int maskedWalletDetailsTextAppearance = 2130771993;
			
			// aapt resource value: 0x7f010027
			public const int multi_select = 2130772007;
			
			// aapt resource value: 0x7f010030
			public const int preset_size = 2130772016;
			
			// aapt resource value: 0x7f010028
			public const int radius_in_meters = 2130772008;
			
			// aapt resource value: 0x7f010029
			public const int results_limit = 2130772009;
			
			// aapt resource value: 0x7f01002a
			public const int search_text = 2130772010;
			
			// aapt resource value: 0x7f010020
			public const int show_pictures = 2130772000;
			
			// aapt resource value: 0x7f01002b
			public const int show_search_box = 2130772011;
			
			// aapt resource value: 0x7f010022
			public const int show_title_bar = 2130772002;
			
			// aapt resource value: 0x7f010011
			public const int theme = 2130771985;
			
			// aapt resource value: 0x7f010025
			public const int title_bar_background = 2130772005;
			
			// aapt resource value: 0x7f010023
			public const int title_text = 2130772003;
			
			// aapt resource value: 0x7f010009
			public const int uiCompass = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public const int uiRotateGestures = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public const int uiScrollGestures = 2130771979;
			
			// aapt resource value: 0x7f01000c
			public const int uiTiltGestures = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int uiZoomControls = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int uiZoomGestures = 2130771982;
			
			// aapt resource value: 0x7f01000f
			public const int useViewLifecycle = 2130771983;
			
			// aapt resource value: 0x7f010010
			public const int zOrderOnTop = 2130771984;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f070019
			public const int com_facebook_blue = 2131165209;
			
			// aapt resource value: 0x7f07001d
			public const int com_facebook_loginview_text_color = 2131165213;
			
			// aapt resource value: 0x7f070017
			public const int com_facebook_picker_search_bar_background = 2131165207;
			
			// aapt resource value: 0x7f070018
			public const int com_facebook_picker_search_bar_text = 2131165208;
			
			// aapt resource value: 0x7f07001b
			public const int com_facebook_usersettingsfragment_connected_shadow_color = 2131165211;
			
			// aapt resource value: 0x7f07001a
			public const int com_facebook_usersettingsfragment_connected_text_color = 2131165210;
			
			// aapt resource value: 0x7f07001c
			public const int com_facebook_usersettingsfragment_not_connected_text_color = 2131165212;
			
			// aapt resource value: 0x7f070009
			public const int common_action_bar_splitter = 2131165193;
			
			// aapt resource value: 0x7f070000
			public const int common_signin_btn_dark_text_default = 2131165184;
			
			// aapt resource value: 0x7f070002
			public const int common_signin_btn_dark_text_disabled = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int common_signin_btn_dark_text_focused = 2131165187;
			
			// aapt resource value: 0x7f070001
			public const int common_signin_btn_dark_text_pressed = 2131165185;
			
			// aapt resource value: 0x7f070008
			public const int common_signin_btn_default_background = 2131165192;
			
			// aapt resource value: 0x7f070004
			public const int common_signin_btn_light_text_default = 2131165188;
			
			// aapt resource value: 0x7f070006
			public const int common_signin_btn_light_text_disabled = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int common_signin_btn_light_text_focused = 2131165191;
			
			// aapt resource value: 0x7f070005
			public const int common_signin_btn_light_text_pressed = 2131165189;
			
			// aapt resource value: 0x7f07001e
			public const int common_signin_btn_text_dark = 2131165214;
			
			// aapt resource value: 0x7f07001f
			public const int common_signin_btn_text_light = 2131165215;
			
			// aapt resource value: 0x7f07000f
			public const int wallet_bright_foreground_disabled_holo_light = 2131165199;
			
			// aapt resource value: 0x7f07000a
			public const int wallet_bright_foreground_holo_dark = 2131165194;
			
			// aapt resource value: 0x7f070010
			public const int wallet_bright_foreground_holo_light = 2131165200;
			
			// aapt resource value: 0x7f07000c
			public const int wallet_dim_foreground_disabled_holo_dark = 2131165196;
			
			// aapt resource value: 0x7f07000b
			public const int wallet_dim_foreground_holo_dark = 2131165195;
			
			// aapt resource value: 0x7f07000e
			public const int wallet_dim_foreground_inverse_disabled_holo_dark = 2131165198;
			
			// aapt resource value: 0x7f07000d
			public const int wallet_dim_foreground_inverse_holo_dark = 2131165197;
			
			// aapt resource value: 0x7f070014
			public const int wallet_highlighted_text_holo_dark = 2131165204;
			
			// aapt resource value: 0x7f070013
			public const int wallet_highlighted_text_holo_light = 2131165203;
			
			// aapt resource value: 0x7f070012
			public const int wallet_hint_foreground_holo_dark = 2131165202;
			
			// aapt resource value: 0x7f070011
			public const int wallet_hint_foreground_holo_light = 2131165201;
			
			// aapt resource value: 0x7f070015
			public const int wallet_holo_blue_light = 2131165205;
			
			// aapt resource value: 0x7f070016
			public const int wallet_link_text_light = 2131165206;
			
			// aapt resource value: 0x7f070020
			public const int wallet_primary_text_holo_light = 2131165216;
			
			// aapt resource value: 0x7f070021
			public const int wallet_secondary_text_holo_dark = 2131165217;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f040009
			public const int com_facebook_loginview_compound_drawable_padding = 2130968585;
			
			// aapt resource value: 0x7f040008
			public const int com_facebook_loginview_padding_bottom = 2130968584;
			
			// aapt resource value: 0x7f040005
			public const int com_facebook_loginview_padding_left = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int com_facebook_loginview_padding_right = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int com_facebook_loginview_padding_top = 2130968583;
			
			// aapt resource value: 0x7f04000a
			public const int com_facebook_loginview_text_size = 2130968586;
			
			// aapt resource value: 0x7f040002
			public const int com_facebook_picker_divider_width = 2130968578;
			
			// aapt resource value: 0x7f040001
			public const int com_facebook_picker_place_image_size = 2130968577;
			
			// aapt resource value: 0x7f04000d
			public const int com_facebook_profilepictureview_preset_size_large = 2130968589;
			
			// aapt resource value: 0x7f04000c
			public const int com_facebook_profilepictureview_preset_size_normal = 2130968588;
			
			// aapt resource value: 0x7f04000b
			public const int com_facebook_profilepictureview_preset_size_small = 2130968587;
			
			// aapt resource value: 0x7f04000e
			public const int com_facebook_tooltip_horizontal_padding = 2130968590;
			
			// aapt resource value: 0x7f040004
			public const int com_facebook_usersettingsfragment_profile_picture_height = 2130968580;
			
			// aapt resource value: 0x7f040003
			public const int com_facebook_usersettingsfragment_profile_picture_width = 2130968579;
			
			// aapt resource value: 0x7f040000
			public const int page_loading_textview_textsize = 2130968576;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int com_facebook_button_blue = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int com_facebook_button_blue_focused = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int com_facebook_button_blue_normal = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int com_facebook_button_blue_pressed = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int com_facebook_button_check = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int com_facebook_button_check_off = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int com_facebook_button_check_on = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int com_facebook_button_grey_focused = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int com_facebook_button_grey_normal = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int com_facebook_button_grey_pressed = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int com_facebook_close = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int com_facebook_inverse_icon = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int com_facebook_list_divider = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int com_facebook_list_section_header_background = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int com_facebook_loginbutton_silver = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int com_facebook_logo = 2130837519;
			
			// aapt resource value: 0x7f020051
			public const int com_facebook_picker_default_separator_color = 2130837585;
			
			// aapt resource value: 0x7f020010
			public const int com_facebook_picker_item_background = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int com_facebook_picker_list_focused = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int com_facebook_picker_list_longpressed = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int com_facebook_picker_list_pressed = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int com_facebook_picker_list_selector = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int com_facebook_picker_list_selector_background_transition = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int com_facebook_picker_list_selector_disabled = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int com_facebook_picker_magnifier = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int com_facebook_picker_top_button = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int com_facebook_place_default_icon = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int com_facebook_profile_default_icon = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int com_facebook_profile_picture_blank_portrait = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int com_facebook_profile_picture_blank_square = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int com_facebook_tooltip_black_background = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int com_facebook_tooltip_black_bottomnub = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int com_facebook_tooltip_black_topnub = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int com_facebook_tooltip_black_xout = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int com_facebook_tooltip_blue_background = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int com_facebook_tooltip_blue_bottomnub = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int com_facebook_tooltip_blue_topnub = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int com_facebook_tooltip_blue_xout = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int com_facebook_top_background = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int com_facebook_top_button = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int com_facebook_usersettingsfragment_background_gradient = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int common_signin_btn_icon_dark = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int common_signin_btn_icon_disabled_dark = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int common_signin_btn_icon_disabled_focus_light = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int common_signin_btn_icon_disabled_light = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int common_signin_btn_icon_focus_dark = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int common_signin_btn_icon_focus_light = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int common_signin_btn_icon_light = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int common_signin_btn_icon_normal_dark = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int common_signin_btn_icon_normal_light = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int common_signin_btn_icon_pressed_dark = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int common_signin_btn_icon_pressed_light = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int common_signin_btn_text_dark = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int common_signin_btn_text_disabled_dark = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int common_signin_btn_text_disabled_focus_dark = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int common_signin_btn_text_disabled_focus_light = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int common_signin_btn_text_disabled_light = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int common_signin_btn_text_focus_dark = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int common_signin_btn_text_focus_light = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int common_signin_btn_text_light = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int common_signin_btn_text_normal_dark = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int common_signin_btn_text_normal_light = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int common_signin_btn_text_pressed_dark = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int common_signin_btn_text_pressed_light = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int def_theme_background = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int def_theme_button_bg_accept = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int def_theme_button_bg_decline = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int def_theme_button_bg_links = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int def_theme_input_box = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int dialog_full_holo_light = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int ic_notif = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int ic_plusone_medium_off_client = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int ic_plusone_small_off_client = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int ic_plusone_standard_off_client = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int ic_plusone_tall_off_client = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int icon = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int powered_by_google_dark = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int powered_by_google_light = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int progressbar_middle = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int tw_widget_progressbar_effect_holo_light = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int tw_widget_progressbar_holo_light = 2130837584;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f080030
			public const int body = 2131230768;
			
			// aapt resource value: 0x7f080010
			public const int book_now = 2131230736;
			
			// aapt resource value: 0x7f08000a
			public const int buyButton = 2131230730;
			
			// aapt resource value: 0x7f08000f
			public const int buy_now = 2131230735;
			
			// aapt resource value: 0x7f08000e
			public const int buy_with_google = 2131230734;
			
			// aapt resource value: 0x7f080039
			public const int chillingo_acceptButton = 2131230777;
			
			// aapt resource value: 0x7f080037
			public const int chillingo_ageEditText = 2131230775;
			
			// aapt resource value: 0x7f080036
			public const int chillingo_ageLabelTextView = 2131230774;
			
			// aapt resource value: 0x7f08003b
			public const int chillingo_declineButton = 2131230779;
			
			// aapt resource value: 0x7f080038
			public const int chillingo_eulaButton = 2131230776;
			
			// aapt resource value: 0x7f08003a
			public const int chillingo_iAcceptLabel = 2131230778;
			
			// aapt resource value: 0x7f080035
			public const int chillingo_introTextView = 2131230773;
			
			// aapt resource value: 0x7f080034
			public const int chillingo_introTitleView = 2131230772;
			
			// aapt resource value: 0x7f080033
			public const int chillingo_mainLayout = 2131230771;
			
			// aapt resource value: 0x7f08003c
			public const int chillingo_privacyButton = 2131230780;
			
			// aapt resource value: 0x7f080032
			public const int chillingo_scrollView = 2131230770;
			
			// aapt resource value: 0x7f08003d
			public const int chillingo_termsButton = 2131230781;
			
			// aapt resource value: 0x7f080011
			public const int classic = 2131230737;
			
			// aapt resource value: 0x7f080028
			public const int com_facebook_body_frame = 2131230760;
			
			// aapt resource value: 0x7f08002a
			public const int com_facebook_button_xout = 2131230762;
			
			// aapt resource value: 0x7f080018
			public const int com_facebook_login_activity_progress_bar = 2131230744;
			
			// aapt resource value: 0x7f080017
			public const int com_facebook_picker_activity_circle = 2131230743;
			
			// aapt resource value: 0x7f08001a
			public const int com_facebook_picker_checkbox = 2131230746;
			
			// aapt resource value: 0x7f08001e
			public const int com_facebook_picker_checkbox_stub = 2131230750;
			
			// aapt resource value: 0x7f080022
			public const int com_facebook_picker_divider = 2131230754;
			
			// aapt resource value: 0x7f080021
			public const int com_facebook_picker_done_button = 2131230753;
			
			// aapt resource value: 0x7f08001b
			public const int com_facebook_picker_image = 2131230747;
			
			// aapt resource value: 0x7f08001f
			public const int com_facebook_picker_list_section_header = 2131230751;
			
			// aapt resource value: 0x7f080016
			public const int com_facebook_picker_list_view = 2131230742;
			
			// aapt resource value: 0x7f08001c
			public const int com_facebook_picker_profile_pic_stub = 2131230748;
			
			// aapt resource value: 0x7f080019
			public const int com_facebook_picker_row_activity_circle = 2131230745;
			
			// aapt resource value: 0x7f080027
			public const int com_facebook_picker_search_text = 2131230759;
			
			// aapt resource value: 0x7f08001d
			public const int com_facebook_picker_title = 2131230749;
			
			// aapt resource value: 0x7f080024
			public const int com_facebook_picker_title_bar = 2131230756;
			
			// aapt resource value: 0x7f080023
			public const int com_facebook_picker_title_bar_stub = 2131230755;
			
			// aapt resource value: 0x7f080020
			public const int com_facebook_picker_top_bar = 2131230752;
			
			// aapt resource value: 0x7f080026
			public const int com_facebook_search_bar_view = 2131230758;
			
			// aapt resource value: 0x7f08002c
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131230764;
			
			// aapt resource value: 0x7f08002b
			public const int com_facebook_tooltip_bubble_view_text_body = 2131230763;
			
			// aapt resource value: 0x7f080029
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131230761;
			
			// aapt resource value: 0x7f08002f
			public const int com_facebook_usersettingsfragment_login_button = 2131230767;
			
			// aapt resource value: 0x7f08002d
			public const int com_facebook_usersettingsfragment_logo_image = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int com_facebook_usersettingsfragment_profile_name = 2131230766;
			
			// aapt resource value: 0x7f080012
			public const int grayscale = 2131230738;
			
			// aapt resource value: 0x7f080005
			public const int holo_dark = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int holo_light = 2131230726;
			
			// aapt resource value: 0x7f080004
			public const int hybrid = 2131230724;
			
			// aapt resource value: 0x7f080015
			public const int large = 2131230741;
			
			// aapt resource value: 0x7f08000c
			public const int match_parent = 2131230732;
			
			// aapt resource value: 0x7f080031
			public const int message = 2131230769;
			
			// aapt resource value: 0x7f080013
			public const int monochrome = 2131230739;
			
			// aapt resource value: 0x7f080000
			public const int none = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int normal = 2131230721;
			
			// aapt resource value: 0x7f080025
			public const int picker_subtitle = 2131230757;
			
			// aapt resource value: 0x7f080007
			public const int production = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int sandbox = 2131230728;
			
			// aapt resource value: 0x7f080002
			public const int satellite = 2131230722;
			
			// aapt resource value: 0x7f08000b
			public const int selectionDetails = 2131230731;
			
			// aapt resource value: 0x7f080014
			public const int small = 2131230740;
			
			// aapt resource value: 0x7f080009
			public const int strict_sandbox = 2131230729;
			
			// aapt resource value: 0x7f080003
			public const int terrain = 2131230723;
			
			// aapt resource value: 0x7f08000d
			public const int wrap_content = 2131230733;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090000
			public const int google_play_services_version = 2131296256;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int com_facebook_friendpickerfragment = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int com_facebook_login_activity_layout = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int com_facebook_picker_activity_circle_row = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int com_facebook_picker_checkbox = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int com_facebook_picker_image = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int com_facebook_picker_list_row = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int com_facebook_picker_list_section_header = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int com_facebook_picker_search_box = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int com_facebook_picker_title_bar = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int com_facebook_picker_title_bar_stub = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int com_facebook_placepickerfragment = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int com_facebook_placepickerfragment_list_row = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int com_facebook_search_bar_layout = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int com_facebook_tooltip_bubble = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int com_facebook_usersettingsfragment = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int Main = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int progress_dialog = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int terms = 2130903057;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f05000a
			public const int IDS_SAPPS_BODY_WAITING_ING = 2131034122;
			
			// aapt resource value: 0x7f05000f
			public const int IDS_SAPPS_HEADER_ITEM_PURCHASED = 2131034127;
			
			// aapt resource value: 0x7f05000c
			public const int IDS_SAPPS_POP_ALREADY_PURCHASED = 2131034124;
			
			// aapt resource value: 0x7f050001
			public const int IDS_SAPPS_POP_AN_ERROR_OCCURRED_WHILE_RESETTING_SAMSUNG_IN_APP_PURCHASE = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int IDS_SAPPS_POP_AN_INVALID_VALUE_HAS_BEEN_PROVIDED_FOR_SAMSUNG_IN_APP_PURCHASE = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int IDS_SAPPS_POP_AN_UNEXPECTED_ERROR_HAS_OCCURRED_SAMSUNG_ACCOUNT_AUTHENTICATION_HAS_BEEN_CANCELLED = 2131034115;
			
			// aapt resource value: 0x7f050009
			public const int IDS_SAPPS_POP_A_NEW_VERSION_OF_SAMSUNG_IN_APP_PURCHASE_IS_AVAILABLE_UPDATE_Q = 2131034121;
			
			// aapt resource value: 0x7f05000e
			public const int IDS_SAPPS_POP_NETWORK_UNAVAILABLE = 2131034126;
			
			// aapt resource value: 0x7f05000d
			public const int IDS_SAPPS_POP_PAYMENT_CANCELLED = 2131034125;
			
			// aapt resource value: 0x7f05000b
			public const int IDS_SAPPS_POP_PRODUCT_DOES_NOT_EXIST_IN_THIS_STORE = 2131034123;
			
			// aapt resource value: 0x7f050006
			public const int IDS_SAPPS_POP_SAMSUNG_IN_APP_PURCHASE = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int IDS_SAPPS_POP_SAMSUNG_IN_APP_PURCHASE_NEEDS_TO_BE_UPDATED = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int IDS_SAPPS_POP_TO_PURCHASE_ITEMS_YOU_NEED_TO_INSTALL_SAMSUNG_IN_APP_PURCHASE_INSTALL_Q = 2131034120;
			
			// aapt resource value: 0x7f050005
			public const int IDS_SAPPS_POP_UNKNOWN_ERROR_OCCURRED = 2131034117;
			
			// aapt resource value: 0x7f050004
			public const int IDS_SAPPS_POP_YOUR_PURCHASE_VIA_SAMSUNG_IN_APP_PURCHASE_IS_INVALID_A_FAKE_APPLICATION_HAS_BEEN_DETECTED_CHECK_THE_APP_MSG = 2131034116;
			
			// aapt resource value: 0x7f050064
			public const int app_id = 2131034212;
			
			// aapt resource value: 0x7f050065
			public const int app_name = 2131034213;
			
			// aapt resource value: 0x7f050027
			public const int auth_client_needs_enabling_title = 2131034151;
			
			// aapt resource value: 0x7f050028
			public const int auth_client_needs_installation_title = 2131034152;
			
			// aapt resource value: 0x7f050029
			public const int auth_client_needs_update_title = 2131034153;
			
			// aapt resource value: 0x7f05002a
			public const int auth_client_play_services_err_notification_msg = 2131034154;
			
			// aapt resource value: 0x7f05002b
			public const int auth_client_requested_by_msg = 2131034155;
			
			// aapt resource value: 0x7f050026
			public const int auth_client_using_bad_version_title = 2131034150;
			
			// aapt resource value: 0x7f050016
			public const int chillingo_acceptButton = 2131034134;
			
			// aapt resource value: 0x7f050018
			public const int chillingo_acceptButtonNoTerms = 2131034136;
			
			// aapt resource value: 0x7f050013
			public const int chillingo_ageLabel = 2131034131;
			
			// aapt resource value: 0x7f050022
			public const int chillingo_ageOver30 = 2131034146;
			
			// aapt resource value: 0x7f05001e
			public const int chillingo_criteriaNotMetDescription = 2131034142;
			
			// aapt resource value: 0x7f05001d
			public const int chillingo_criteriaNotMetTitle = 2131034141;
			
			// aapt resource value: 0x7f050017
			public const int chillingo_declineButton = 2131034135;
			
			// aapt resource value: 0x7f050019
			public const int chillingo_declineButtonNoTerms = 2131034137;
			
			// aapt resource value: 0x7f050021
			public const int chillingo_declineErrorButton = 2131034145;
			
			// aapt resource value: 0x7f050025
			public const int chillingo_declineErrorDescription = 2131034149;
			
			// aapt resource value: 0x7f050020
			public const int chillingo_declineErrorDescriptionNoTerms = 2131034144;
			
			// aapt resource value: 0x7f05001f
			public const int chillingo_declineErrorTitle = 2131034143;
			
			// aapt resource value: 0x7f05001c
			public const int chillingo_defaultEulaUrl = 2131034140;
			
			// aapt resource value: 0x7f05001b
			public const int chillingo_defaultPrivacyPolicyUrl = 2131034139;
			
			// aapt resource value: 0x7f05001a
			public const int chillingo_defaultTermsOfServiceUrl = 2131034138;
			
			// aapt resource value: 0x7f050015
			public const int chillingo_eulaButton = 2131034133;
			
			// aapt resource value: 0x7f050023
			public const int chillingo_iAcceptLabel = 2131034147;
			
			// aapt resource value: 0x7f050012
			public const int chillingo_introText = 2131034130;
			
			// aapt resource value: 0x7f050011
			public const int chillingo_introTitle = 2131034129;
			
			// aapt resource value: 0x7f050010
			public const int chillingo_language = 2131034128;
			
			// aapt resource value: 0x7f050024
			public const int chillingo_privacyPolicyButton = 2131034148;
			
			// aapt resource value: 0x7f050014
			public const int chillingo_termsButton = 2131034132;
			
			// aapt resource value: 0x7f050059
			public const int com_facebook_choose_friends = 2131034201;
			
			// aapt resource value: 0x7f05004a
			public const int com_facebook_dialogloginactivity_ok_button = 2131034186;
			
			// aapt resource value: 0x7f05005d
			public const int com_facebook_internet_permission_error_message = 2131034205;
			
			// aapt resource value: 0x7f05005c
			public const int com_facebook_internet_permission_error_title = 2131034204;
			
			// aapt resource value: 0x7f05005b
			public const int com_facebook_loading = 2131034203;
			
			// aapt resource value: 0x7f050050
			public const int com_facebook_loginview_cancel_action = 2131034192;
			
			// aapt resource value: 0x7f05004c
			public const int com_facebook_loginview_log_in_button = 2131034188;
			
			// aapt resource value: 0x7f05004f
			public const int com_facebook_loginview_log_out_action = 2131034191;
			
			// aapt resource value: 0x7f05004b
			public const int com_facebook_loginview_log_out_button = 2131034187;
			
			// aapt resource value: 0x7f05004d
			public const int com_facebook_loginview_logged_in_as = 2131034189;
			
			// aapt resource value: 0x7f05004e
			public const int com_facebook_loginview_logged_in_using_facebook = 2131034190;
			
			// aapt resource value: 0x7f050051
			public const int com_facebook_logo_content_description = 2131034193;
			
			// aapt resource value: 0x7f05005a
			public const int com_facebook_nearby = 2131034202;
			
			// aapt resource value: 0x7f050058
			public const int com_facebook_picker_done_button_text = 2131034200;
			
			// aapt resource value: 0x7f050056
			public const int com_facebook_placepicker_subtitle_catetory_only_format = 2131034198;
			
			// aapt resource value: 0x7f050055
			public const int com_facebook_placepicker_subtitle_format = 2131034197;
			
			// aapt resource value: 0x7f050057
			public const int com_facebook_placepicker_subtitle_were_here_only_format = 2131034199;
			
			// aapt resource value: 0x7f050060
			public const int com_facebook_requesterror_password_changed = 2131034208;
			
			// aapt resource value: 0x7f050062
			public const int com_facebook_requesterror_permissions = 2131034210;
			
			// aapt resource value: 0x7f050061
			public const int com_facebook_requesterror_reconnect = 2131034209;
			
			// aapt resource value: 0x7f05005f
			public const int com_facebook_requesterror_relogin = 2131034207;
			
			// aapt resource value: 0x7f05005e
			public const int com_facebook_requesterror_web_login = 2131034206;
			
			// aapt resource value: 0x7f050063
			public const int com_facebook_tooltip_default = 2131034211;
			
			// aapt resource value: 0x7f050052
			public const int com_facebook_usersettingsfragment_log_in_button = 2131034194;
			
			// aapt resource value: 0x7f050053
			public const int com_facebook_usersettingsfragment_logged_in = 2131034195;
			
			// aapt resource value: 0x7f050054
			public const int com_facebook_usersettingsfragment_not_logged_in = 2131034196;
			
			// aapt resource value: 0x7f050037
			public const int common_google_play_services_enable_button = 2131034167;
			
			// aapt resource value: 0x7f050036
			public const int common_google_play_services_enable_text = 2131034166;
			
			// aapt resource value: 0x7f050035
			public const int common_google_play_services_enable_title = 2131034165;
			
			// aapt resource value: 0x7f050030
			public const int common_google_play_services_error_notification_requested_by_msg = 2131034160;
			
			// aapt resource value: 0x7f050034
			public const int common_google_play_services_install_button = 2131034164;
			
			// aapt resource value: 0x7f050032
			public const int common_google_play_services_install_text_phone = 2131034162;
			
			// aapt resource value: 0x7f050033
			public const int common_google_play_services_install_text_tablet = 2131034163;
			
			// aapt resource value: 0x7f050031
			public const int common_google_play_services_install_title = 2131034161;
			
			// aapt resource value: 0x7f05003d
			public const int common_google_play_services_invalid_account_text = 2131034173;
			
			// aapt resource value: 0x7f05003c
			public const int common_google_play_services_invalid_account_title = 2131034172;
			
			// aapt resource value: 0x7f05002f
			public const int common_google_play_services_needs_enabling_title = 2131034159;
			
			// aapt resource value: 0x7f05003b
			public const int common_google_play_services_network_error_text = 2131034171;
			
			// aapt resource value: 0x7f05003a
			public const int common_google_play_services_network_error_title = 2131034170;
			
			// aapt resource value: 0x7f05002d
			public const int common_google_play_services_notification_needs_installation_title = 2131034157;
			
			// aapt resource value: 0x7f05002e
			public const int common_google_play_services_notification_needs_update_title = 2131034158;
			
			// aapt resource value: 0x7f05002c
			public const int common_google_play_services_notification_ticker = 2131034156;
			
			// aapt resource value: 0x7f05003e
			public const int common_google_play_services_unknown_issue = 2131034174;
			
			// aapt resource value: 0x7f050041
			public const int common_google_play_services_unsupported_date_text = 2131034177;
			
			// aapt resource value: 0x7f050040
			public const int common_google_play_services_unsupported_text = 2131034176;
			
			// aapt resource value: 0x7f05003f
			public const int common_google_play_services_unsupported_title = 2131034175;
			
			// aapt resource value: 0x7f050042
			public const int common_google_play_services_update_button = 2131034178;
			
			// aapt resource value: 0x7f050039
			public const int common_google_play_services_update_text = 2131034169;
			
			// aapt resource value: 0x7f050038
			public const int common_google_play_services_update_title = 2131034168;
			
			// aapt resource value: 0x7f050043
			public const int common_signin_button_text = 2131034179;
			
			// aapt resource value: 0x7f050044
			public const int common_signin_button_text_long = 2131034180;
			
			// aapt resource value: 0x7f050000
			public const int dlg_msg_payment_success = 2131034112;
			
			// aapt resource value: 0x7f050046
			public const int gamehelper_app_misconfigured = 2131034182;
			
			// aapt resource value: 0x7f050047
			public const int gamehelper_license_failed = 2131034183;
			
			// aapt resource value: 0x7f050045
			public const int gamehelper_sign_in_failed = 2131034181;
			
			// aapt resource value: 0x7f050048
			public const int gamehelper_unknown_error = 2131034184;
			
			// aapt resource value: 0x7f050049
			public const int wallet_buy_button_place_holder = 2131034185;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f060000
			public const int AppBaseTheme = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int AppTheme = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int IapProgressBar = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int Theme_Empty = 2131099651;
			
			// aapt resource value: 0x7f060005
			public const int Theme_IAPTheme = 2131099653;
			
			// aapt resource value: 0x7f06000a
			public const int Theme_transparent = 2131099658;
			
			// aapt resource value: 0x7f060008
			public const int WalletFragmentDefaultButtonTextAppearance = 2131099656;
			
			// aapt resource value: 0x7f060007
			public const int WalletFragmentDefaultDetailsHeaderTextAppearance = 2131099655;
			
			// aapt resource value: 0x7f060006
			public const int WalletFragmentDefaultDetailsTextAppearance = 2131099654;
			
			// aapt resource value: 0x7f060009
			public const int WalletFragmentDefaultStyle = 2131099657;
			
			// aapt resource value: 0x7f06000b
			public const int com_facebook_loginview_default_style = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int com_facebook_loginview_silver_style = 2131099660;
			
			// aapt resource value: 0x7f060004
			public const int termstheme = 2131099652;
			
			// aapt resource value: 0x7f06000d
			public const int tooltip_bubble_text = 2131099661;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			// aapt resource value: { 0x7f010000,0x7f010001,0x7f010002 }
			public static int[] AdsAttrs = new int[] {
					2130771968,
					2130771969,
					2130771970};
			
			// aapt resource value: 0
			public const int AdsAttrs_adSize = 0;
			
			// aapt resource value: 1
			public const int AdsAttrs_adSizes = 1;
			
			// aapt resource value: 2
			public const int AdsAttrs_adUnitId = 2;
			
			// aapt resource value: { 0x7f010003,0x7f010004,0x7f010005,0x7f010006,0x7f010007,0x7f010008,0x7f010009,0x7f01000a,0x7f01000b,0x7f01000c,0x7f01000d,0x7f01000e,0x7f01000f,0x7f010010 }
			public static int[] MapAttrs = new int[] {
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981,
					2130771982,
					2130771983,
					2130771984};
			
			// aapt resource value: 1
			public const int MapAttrs_cameraBearing = 1;
			
			// aapt resource value: 2
			public const int MapAttrs_cameraTargetLat = 2;
			
			// aapt resource value: 3
			public const int MapAttrs_cameraTargetLng = 3;
			
			// aapt resource value: 4
			public const int MapAttrs_cameraTilt = 4;
			
			// aapt resource value: 5
			public const int MapAttrs_cameraZoom = 5;
			
			// aapt resource value: 0
			public const int MapAttrs_mapType = 0;
			
			// aapt resource value: 6
			public const int MapAttrs_uiCompass = 6;
			
			// aapt resource value: 7
			public const int MapAttrs_uiRotateGestures = 7;
			
			// aapt resource value: 8
			public const int MapAttrs_uiScrollGestures = 8;
			
			// aapt resource value: 9
			public const int MapAttrs_uiTiltGestures = 9;
			
			// aapt resource value: 10
			public const int MapAttrs_uiZoomControls = 10;
			
			// aapt resource value: 11
			public const int MapAttrs_uiZoomGestures = 11;
			
			// aapt resource value: 12
			public const int MapAttrs_useViewLifecycle = 12;
			
			// aapt resource value: 13
			public const int MapAttrs_zOrderOnTop = 13;
			
			// aapt resource value: { 0x7f010011,0x7f010012,0x7f010013,0x7f010014 }
			public static int[] WalletFragmentOptions = new int[] {
					2130771985,
					2130771986,
					2130771987,
					2130771988};
			
			// aapt resource value: 1
			public const int WalletFragmentOptions_environment = 1;
			
			// aapt resource value: 3
			public const int WalletFragmentOptions_fragmentMode = 3;
			
			// aapt resource value: 2
			public const int WalletFragmentOptions_fragmentStyle = 2;
			
			// aapt resource value: 0
			public const int WalletFragmentOptions_theme = 0;
			
			// aapt resource value: { 0x7f010015,0x7f010016,0x7f010017,0x7f010018,0x7f010019,0x7f01001a,0x7f01001b,0x7f01001c,0x7f01001d,0x7f01001e,0x7f01001f }
			public static int[] WalletFragmentStyle = new int[] {
					2130771989,
					2130771990,
					2130771991,
					2130771992,
					2130771993,
					2130771994,
					2130771995,
					2130771996,
					2130771997,
					2130771998,
					2130771999};
			
			// aapt resource value: 3
			public const int WalletFragmentStyle_buyButtonAppearance = 3;
			
			// aapt resource value: 0
			public const int WalletFragmentStyle_buyButtonHeight = 0;
			
			// aapt resource value: 2
			public const int WalletFragmentStyle_buyButtonText = 2;
			
			// aapt resource value: 1
			public const int WalletFragmentStyle_buyButtonWidth = 1;
			
			// aapt resource value: 6
			public const int WalletFragmentStyle_maskedWalletDetailsBackground = 6;
			
			// aapt resource value: 8
			public const int WalletFragmentStyle_maskedWalletDetailsButtonBackground = 8;
			
			// aapt resource value: 7
			public const int WalletFragmentStyle_maskedWalletDetailsButtonTextAppearance = 7;
			
			// aapt resource value: 5
			public const int WalletFragmentStyle_maskedWalletDetailsHeaderTextAppearance = 5;
			
			// aapt resource value: 10
			public const int WalletFragmentStyle_maskedWalletDetailsLogoImageType = 10;
			
			// aapt resource value: 9
			public const int WalletFragmentStyle_maskedWalletDetailsLogoTextColor = 9;
			
			// aapt resource value: 4
			public const int WalletFragmentStyle_maskedWalletDetailsTextAppearance = 4;
			
			// aapt resource value: { 0x7f010027 }
			public static int[] com_facebook_friend_picker_fragment = new int[] {
					2130772007};
			
			// aapt resource value: 0
			public const int com_facebook_friend_picker_fragment_multi_select = 0;
			
			// aapt resource value: { 0x7f01002c,0x7f01002d,0x7f01002e,0x7f01002f }
			public static int[] com_facebook_login_view = new int[] {
					2130772012,
					2130772013,
					2130772014,
					2130772015};
			
			// aapt resource value: 0
			public const int com_facebook_login_view_confirm_logout = 0;
			
			// aapt resource value: 1
			public const int com_facebook_login_view_fetch_user_info = 1;
			
			// aapt resource value: 2
			public const int com_facebook_login_view_login_text = 2;
			
			// aapt resource value: 3
			public const int com_facebook_login_view_logout_text = 3;
			
			// aapt resource value: { 0x7f010020,0x7f010021,0x7f010022,0x7f010023,0x7f010024,0x7f010025,0x7f010026 }
			public static int[] com_facebook_picker_fragment = new int[] {
					2130772000,
					2130772001,
					2130772002,
					2130772003,
					2130772004,
					2130772005,
					2130772006};
			
			// aapt resource value: 6
			public const int com_facebook_picker_fragment_done_button_background = 6;
			
			// aapt resource value: 4
			public const int com_facebook_picker_fragment_done_button_text = 4;
			
			// aapt resource value: 1
			public const int com_facebook_picker_fragment_extra_fields = 1;
			
			// aapt resource value: 0
			public const int com_facebook_picker_fragment_show_pictures = 0;
			
			// aapt resource value: 2
			public const int com_facebook_picker_fragment_show_title_bar = 2;
			
			// aapt resource value: 5
			public const int com_facebook_picker_fragment_title_bar_background = 5;
			
			// aapt resource value: 3
			public const int com_facebook_picker_fragment_title_text = 3;
			
			// aapt resource value: { 0x7f010028,0x7f010029,0x7f01002a,0x7f01002b }
			public static int[] com_facebook_place_picker_fragment = new int[] {
					2130772008,
					2130772009,
					2130772010,
					2130772011};
			
			// aapt resource value: 0
			public const int com_facebook_place_picker_fragment_radius_in_meters = 0;
			
			// aapt resource value: 1
			public const int com_facebook_place_picker_fragment_results_limit = 1;
			
			// aapt resource value: 2
			public const int com_facebook_place_picker_fragment_search_text = 2;
			
			// aapt resource value: 3
			public const int com_facebook_place_picker_fragment_show_search_box = 3;
			
			// aapt resource value: { 0x7f010030,0x7f010031 }
			public static int[] com_facebook_profile_picture_view = new int[] {
					2130772016,
					2130772017};
			
			// aapt resource value: 1
			public const int com_facebook_profile_picture_view_is_cropped = 1;
			
			// aapt resource value: 0
			public const int com_facebook_profile_picture_view_preset_size = 0;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
