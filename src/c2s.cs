/// <summary>
/// Holds the whole client-to-server message schema as one sproto text constant, with no other
/// members or logic. The text declares a `.package` header with `type` and `session` fields,
/// dot-prefixed struct types reused across messages, and numbered protocols, each with an optional
/// request block and an optional response block. Fields carry a tag number after the name; an
/// asterisk marks an array of the named type. Anything that encodes or decodes these messages has
/// to load exactly this text, so the tags used on the wire come from here.
/// </summary>
public class c2s {
	/// <summary>
	/// Tags are grouped in blocks 1–13, 615–617, 1001–1024 and 2001–2103. Any new tag must stay
	/// unique across all of them, and changing or renumbering an existing tag breaks decoding
	/// against a peer built from the old text. Some protocols have fewer blocks: heartbeat 2
	/// declares none, and fishcome_frame_update 1003 and fp_leave_official_fishpond 2074 have only
	/// a request. Tags are not always in field order, so read fields by name: com_agree_fri_req
	/// puts error_code at tag 1, and fp_dirt_info jumps from 0 to 2. The verbatim string keeps its
	/// tabs and newlines.
	/// </summary>
	public const string sproto = @"
.package {
	type 0 : integer
	session 1 : integer
}


.account_info {
	uid 0 : string						
	nickname 1 : string					
	gender 2 : string					
	is_vip 3 : integer					
	is_svip 4 : integer					
	xg_alias 5 : string					
	member_id 6 : integer               
	guild_id 7 : integer                
	openid 8 : string					
}

login 1 {
	request {
		
		accountPlatform 0 : string   
		
		phonePlatform 1 : integer   
		
		openid 2 : string
		
		token 3 : string
		
		version 4 : string

		
          	
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		phoneInfo 5 : string         
		
		openkey 6 : string           
		
		pay_token 7 : string  
		
		pf 8 : string           
		
		pfkey 9 : string     
		
		target 10 : string   
		
		res_version 11 : string     
        
        registInfo 12 : string
	}
	response {
		
		
		
		
		
		errorCode 0 : integer
		
		accountInfo 1 : account_info
		
		errorMsg 2 : string
		
		now 3 : integer
		
		
		
		
		
		
        
		
		
		
		
		
		
        
		attach_msg 4 : string
		
		
		
		update_bonus 5 : string
		
		update_text 6 : string
	}
}

heartbeat 2 {}

gm 3 {											
	request {
		cmd 0 : string							
	}
	response {
		ok 0 : boolean							
		msg 1 : string							
	}
}

get_user_info 4 {		
	response {
		error_code 0: integer 					
		gold 1 : integer						
		exp 2 : integer							
		login_time 3 : integer					
		level 4 : integer						
		diamond 5 : integer						
	}
}


.fishSkill {
	guid 0 : integer  
	skill_id 1 : integer  
	skill_level 2 : integer 
	flag 3 : integer 
}

.roleInfo {
	fish_id 0 : integer    
	equip 1 : integer      
	character 2 : integer  
	skills 3 : *fishSkill  
}

get_role_info 5 {  
	response {
		error_code 0 : integer
		kings 1 : *roleInfo
		fishs 2 : *roleInfo
	}
}

role_equip 6 { 
	request {
		fish_id 0 : integer
		equip 1 : integer      
	}

	response {
		error_code 0 : integer
		fish_id 1 : integer
		equip 2 : integer      
	}
}


login_openid2_login_do 7 {
    request {
        type 0 : integer                
    }
    response {
        error_code 0 : integer          
        state 1 : string                
    }
}

login_openid2_callback 8 {
    request {
        type 0 : integer                
        state 1 : string                
        code 2 : string
    }
    response {
        error_code 0 : integer          
        openid 1 : string
        access_token 2 : string
        refresh_token 3 : string        
    }
}

test 9 {								
	request {
	}
	response {
		error_code 0 : integer
	}
}



request_sms_verify 10 {
    request {
        phone 0 : string        
    }
    response {
		
		error_code 0 : integer
    }
}


unlock_fish 11 {
	request {
		fish_id 0 : integer  
	}

	response {
		error_code 0 : integer 
		fish_id 1 : integer    
		character 2 : integer  
	}
}

baptize_fish 12 {
	request {
		fish_id 0 : integer
	}
	response {
		error_code 0 : integer   
		fish_id 1 : integer      
		character 2 : integer    
	}
}

baptize_fish_confirm 13 {
	request {
		fish_id 0 : integer  
	}
	response {
		error_code 0 : integer 
		fish_id 1 : integer    
		character 2 : integer  
	}
}



fishcome_login_zone 1001 {
	request {
		uid 0 : string 
		zone_refid 1 : integer 
	}
	response {
		error_code 0 : integer 
		zone_refid 1 : integer   
		scene_type 2 : integer  
		scene_id 3 : integer    
		unit_refid 4 : integer  
		unit_baseid 5: integer 
		team_id 6 : integer 	
		posx 7 : integer 
		posy 8 : integer 
		vecx 9 : integer    
		vecy 10 : integer    
		speed 11 : integer  
		color_id 12 : integer  
		left_time 13: integer 
	}
}

fishcome_sync_time 1002 {
	request {
		delay 0 : integer
	}

	response {
		error_code 0 : integer
	}
}


.frameUnitMove {
	refid 0 : integer   
	posx 1 : integer    
	posy 2 : integer    
	vecx 3 : integer    
	vecy 4 : integer    
	speed 5 : integer   
	ctime 6 : integer   
}


.frameUnitAttack {
	refid 0 : integer          
	skill_id 1 : integer 	   
	bullet_refid 2 : integer      
	posx 3 : integer    	   
	posy 4 : integer    	   
	trg_posx 5: integer        
	trg_posy 6: integer        
	target_refid 7: integer    
	ctime 8 : integer          
}

.frameUnitHit {
	unit_refid 0 : integer  
	cast_refid 1 : integer  
	hits 2 : *integer    	
	ctime 3 : integer       
}

.frameUnlockSkill {
	refid 0 : integer
	skill_id 1 : integer
}

fishcome_frame_update 1003 {
	request {
		zone_refid 0 : integer
		frameno 1 : integer
		moves 2 : *frameUnitMove
		attacks 3 : *frameUnitAttack
		synthesis 4 : integer 
		buff_id 5 : integer 
		auto_combat 6 : boolean 
		request_unit_refids 7 : *integer   
		unlock_skill 8 : frameUnlockSkill  
		hits 9 : *frameUnitHit              
	}
}


fishcome_leave_zone 1004 {
	request {
		zone_refid 0 : integer
	}

	response {
		error_code 0 : integer 
	}
} 

fishcome_role_revive 1005 {
	request {
		zone_refid 0 : integer
	}

	response {
		error_code 0 : integer
	}
}

fcome_take_ladder_task_award 1006 { 			
    request {
        award_ids 0: *integer 				
    }
    response {
        error_code 0: integer 				
        err_msg 1:string
        award_ids 2: *integer 				
    }
}

fcome_get_ladder_award_info 1007 { 		 	
    response {
        error_code 0: integer
        err_msg 1: string
        award_taken 2: *integer 			
        rank_star_cnt 3: integer 			
    }    
}

.fishcome_rank_info { 						
	big_rank 0: integer
	small_rank 1: integer
	rank_star 2: integer
	rank_point 3: integer
}

fishcome_get_user_info 1008 { 			
	response {
		error_code 0: integer
		err_msg 1: string
		rank_info 2: fishcome_rank_info
	}
}

.world_rank_self_data {			
	score 0 : integer			
	rank 1 : integer			
}

fishcome_get_world_rank 1009 {			
	request {
		rank_type 0 : integer		
	}
	response {
		error_code 0 : integer		
		err_msg 1 : string			
		rank_type 2 : integer		
		left_time 3 : integer		
		self_data 4 : world_rank_self_data	
	}
}

fishcome_get_friend_rank 1010 {			
	request {
		rank_type 0 : integer		
	}
	response {
		error_code 0 : integer		
		err_msg 1 : string			
		rank_type 2 : integer		
		left_time 3 : integer		
	}
}

fishcome_reconnect 1011 {
	request {
		
	}
	response {
		error_code 0 : integer 
		zone_refid 1 : integer   
		node_ip 2 : string
		port 3 : integer
	}
}

.ladder_world_rank_self_data {		
	big_rank 0 : integer			
	small_rank 1 : integer			
	rank_star 2 : integer			
	rank 3 : integer				
}

fishcome_get_ladder_world_rank 1012 {
	request {
	}
	response {
		error_code 0 : integer
		err_msg 1 : string			
		left_time 2 : integer		
		self_data 3 : ladder_world_rank_self_data		
	}
}

fishcome_get_ladder_friend_rank 1013 {
	request {
	}
	response {
		error_code 0 : integer
		err_msg 1 : string			
		left_time 2 : integer		
	}
}


fishcome_request_unit_data 1014 {
	request {
		refids 0 : *integer
	}
	response {
	}
}


fishcome_match_players 1015 { 		
	request {
		scene_type 0 : integer 
	}
	response {
		error_code 0: integer  
		err_msg 1: string
		time 2 : integer 			
	}	
}

com_add_fri 1016 {							
	request {
		openid 0 : string					
	}
	response {
		error_code 0 : integer				
		openid 1 : string					
	}
}

com_agree_fri_req 1017 {			
	request {
		req_id 0 : string			
	}
	response {
		req_id 0 : string			
		error_code 1 : integer		
	}
}

.com_agree_fri_req_fail {
	req_id 0 : string						
	error_code 1 : integer
}

com_agree_all_fri_req 1018 {					
	request {
	}
	response {
		succ_req_list 0 : *string			
		fail_req_list 1 : *com_agree_fri_req_fail	
	}
}

com_ignore_fri_req 1019 {					
	request {
		req_id 0 : string					
	}
	response {
		error_code 0 : integer
		req_id 1 : string					
	}
}

com_ignore_all_fri_req 1020 {				
	request {
	}
	response {
		error_code 0 : integer				
	}
}

get_sys_mail_list 1021 {				
	request {
		last_createtime 0 : integer		
	}
	response {
		error_code 0 : integer			
	}
}

take_one_sys_mail 1022 {				
	request {
		id 0 : string					
	}
	response {
		error_code 0 : integer			
		id 1 : string					
	}
}

.take_mail_fail {						
	error_code 0 : integer				
	id 1 : string						
}

take_all_sys_mail 1023 {				
	request {
		mail_ids 0 : *string			
	}
	response {
		succ_list 0 : *string			
		fail_list 1 : *take_mail_fail	
	}
}

check_pvp_user 1024 {
	request {
		uid 1 : integer
		session 2 : integer
	}
	response {
		error_code 0 : integer
	}
}


.market_goods {
	grid_id 0 : integer 	
	gift_id 1 : integer 	
	sold 2 : integer 		
}


fishcome_market_goods 615 {		
	request {
	}
	response {
		error_code 0 : integer 	
		refresh_times_used 1 : integer 
		goods 2 : *market_goods 	
		server_time 3 : integer		
		refresh_time 4 : integer 	
	}
}


fishcome_market_refresh 616 {
	request {
	}
	response {
		error_code 0 : integer 	
		refresh_times_used 1 : integer 
		goods 2 : *market_goods 	
		server_time 3 : integer		
		refresh_time 4 : integer 	
	}
}


fishcome_market_buy 617 {
	request {
		grid_id 0 : integer			
	}
	response {
		error_code 0 : integer 	
		grid_id 1 : integer		
	}
}


.fp_reward { 
    fishcoin 0 : integer 
    gold 1     : integer 
    exp 2     : integer 
    props 3    : *prop 
    diamond 4  : integer 
	guid 5 : integer 
}

.fishpond_user_info { 
    exp 0             : integer 
    fishcoin 1        : integer 
    like_count 2      : integer 
    pool_count 3      : integer 
    current_pool_id 4 : integer 
}

.fp_pet_info { 
    id 0               : integer
    level 1            : integer 
    exp 2              : integer 
    next_hungry_time 3 : integer 
    pool_id 4          : integer 
    name 5             : string 
}

.prop {								
	id 0 : integer					
	quantity 1 : integer			
}

.fp_order_cabinet {
    cabinet_id 0 : integer 
    state 1 : integer 
    prop_id 2: integer 
    prop_quantity 3: integer 
    output_id 4 : integer 
    friend 5 : fp_friend_info 
    updatetime 6: integer 
}

.fp_dirt_info { 
    id 0 : integer 
    count 2: integer  
}

.fp_scene {
    id 0 : integer 
    remain_time 1 : integer 
}

.fishpond_pool_info { 
    pool_id 0 : integer 
    capacity 1 : integer 
    used_capacity 2: integer 
    fp_score 3 : integer 
    ornamental_capacity 4: integer 
    used_ornamental_capacity 5 : integer 
}

.fpsynthesisprop {
	prop_id 0 : integer
	prop_count 1 : integer
}

.fp_intergrowth_reward_info {
    id 0: integer 
    state 1: integer 
}

.fpornamentaltransform {
	guid 0 : integer 
	posx 1 : integer 
	posy 2 : integer 
	scale 3 : integer 
}

.fp_friend_info { 
    openid 0      : string
    uid 1         : string
    nickname 2    : string 
    pic 3         : string 
    fplevel 4     : integer 
    noble_level 5 : integer 
    vip 6         : integer 
    svip 7        : integer 
    fp_score 8    : integer 
    fp_version 9  : string 
}

.pool_fish { 
    fishid 0           : integer 
    guid 1             : integer 
    createtime 2       : integer 
    is_sick 3          : integer 
    pool_id 4          : integer 
    countdown_remain 5 : integer 
    has_drop 6         : integer 
    growup_stage 7     : integer 
    drop_times 8       : integer 
    name 9             : string 
    rename_cnt 10      : integer 
    reach_max_steal 11 : integer 
}   

.fppoolexpandcosts { 
	prop_id 0 : integer
	prop_count 1: integer
}

.fpornamental {
	guid 0 : integer 
	ornamental_id 1 : integer 
	posx 2 : integer 
	posy 3 : integer 
	scale 4 : integer 
	on_show 5 : boolean  
	left_time 6 : integer 
    content 7 : string 
}

.fpmysterygiftbag {
	prop_id 0 : integer    
	prop_count 1 : integer  
}

fp_enter_fishpond 2001 { 
    request {
    }
    response {
        error_code 0         : integer
        desc 1               : string 
        user_info 2          : fishpond_user_info
        init_reward 3        : fp_reward 
        fri_lv_to_op 4       : integer 
        total_recv_upvote 5  : integer 
        recent_recv_upvote 6 : integer 
        scene_id 7           : integer 
    }
}

fp_get_pool_fish 2002 { 
    request {
        uid 0: string 
        pool_id 1: integer 
    }
    response {
        error_code 0 : integer
        desc 1       : string 
    }
}

fp_leave_fishpond 2003 { 
    request {
    }
    response {
        error_code 0: integer   
        desc 1 : string 
    }
}

fp_sell_fishprop 2004{ 
	request {
		props 0: *prop  
	}
	response {
		error_code 0: integer   
		props 1: *prop 
		gains 2: string  
	}
}

fp_fish_fishfry 2005{ 
	request {
		fishpond_id 0 : integer   
		fish_prop_id 1 : integer  
		fish_prop_count 2: integer  
	}
	response {
		error_code 0: integer  
		fishpond_id 1: integer   
		fish_prop_id 2 : integer  
		fish_prop_count 3: integer  
	}
}

fp_use_fishcard 2006 { 
    request {
    prop_id 0: integer  
    count 1: integer 
    }
    response {
        error_code 0: integer 
        prop_id 1: integer   
        prop_count 2: integer  
        fishfry_id 3: integer  
        fishfry_count 4: integer 
    }
}

fp_use_fishprop 2007 { 
    request {
    prop_id 0: integer  
    count 1: integer 	
    }
    response {
        error_code 0: integer 
        prop_id 1: integer   
        prop_count 2: integer  
    }
}

fp_buy_fishprop 2008 { 
	request {
		merchandise_id 0: integer 
		prop_count 1: integer 
	}
	response {
		error_code 0: integer     
		prop_id 1: integer        
		prop_count 2: integer     
		costs 3: string           
	}
}

fp_create_pool_fish 2009 { 
    request {
        fishid 0 : integer 
        count 1 : integer 
        pool_id 2 : integer 
    }
    response {
        error_code 0 : integer
        desc 1 : string
        pool_fish 2: *pool_fish 
    }
}

fp_get_pool_info 2010 { 
    request {
        uid 0 : string
    }
    response {
        pool_info 0 : *fishpond_pool_info
    }
}

fp_get_mystery_giftbag_cnt 2011 { 
	request {

	}	
	response {
		error_code 0 : integer
		used_cnt 1 : integer  
		sum_cnt 2 : integer   
		free_used_cnt 3 : integer 
		free_sum_cnt 4: integer 
		current_fishfry_notice 5 : string 
	}
}

fp_open_mystery_giftbag 2012{ 
	request {
		type 0 : integer     
		prop_id 1 : integer  
		count 2 : integer  
	}

	response {
		error_code 0 : integer
		type 1 : integer     
		cost_prop_id 2 : integer 
		count 3 : integer
		gain_props 4 : *fpmysterygiftbag
		costs 5 : string  	
	}
}

fp_heal_fish 2013 { 
    request {
        guid 0 : integer 
    }
    response {  
        error_code 0 : integer 
        desc 1 : string
        fish 2 : pool_fish 
        prop 3 : prop 
    }
}

fp_feed_fish 2014 { 
    request {
        guid 0 : integer
    }
    response {
        error_code 0 : integer
        desc 1 : string
        fish 2 : pool_fish 
        prop 3 : prop 
        reward 4 : fp_reward 
    }
}

fp_pick_good 2015 { 
    request {
        guid 0 : integer 
    }
    response {
        error_code 0         : integer
        desc 1               : string
        fish 2               : pool_fish 
        reward 3             : fp_reward 
        has_growup 4         : integer 
        intergrowth_reward 5 : fp_reward 
    }
}

fp_recycle_pool_fish 2016 { 
    request {
        guid 0 : integer 
    }
    response {
        error_code 0: integer 
        desc 1 :string
        guid 2 : integer 
        reward 3: fp_reward 
    }
}

fp_gain_old_fish 2017 { 
    request {
        guid 0 : integer 
    }
    response {
        error_code 0 : integer 
        desc 1 : string 
        guid 2 : integer 
        reward 3 : fp_reward 
    }
}

fp_rename_fish 2018 { 
	request {
		guid 0 : integer
		name 1 : string
	}
	response {
		error_code 0 : integer
		guid 1 : integer
		name 2 : string
	}
}

fp_pool_expand 2019 { 
	request {
		pool_id 0 : integer 
	}
	response {
		error_code 0 : integer 
	    pool_id 1 : integer 
    	capacity 2 : integer 
    	cost_props 3: *fppoolexpandcosts  
    	costs 4: string 
    	ornamental_capacity 5 : integer 
	}
}

fp_get_fishpond_info 2020 { 
    request {
        openid 0 : string 
    }
    response {
        error_code 0 : integer 
        desc 1 : string 
        user_info 2 : fishpond_user_info 
    }
}

fp_feed_fish_one_key 2021 { 
    request {
        foodId 0 :integer 
    }
    response {
        error_code 0 : integer 
        desc 1 : string
        prop 2 : prop 
        guids 3: *integer 
    }
}

fp_heal_fish_one_key 2022 { 
    request {
    	auto_buy 0 : boolean  
    }
    response {
        error_code 0: integer
        desc 1 : string
        prop 2: prop 
        guids 3: *integer 
        costs 4: string 
    }
}

fp_pick_good_one_key 2023 { 
    request {
    }
    response {
        error_code 0: integer 
        desc 1 : string 
        reward 3: fp_reward 
        has_growup 4: integer 
        guids 5: *integer 
    }
}

fp_get_today_harvest 2024 { 
    request {
    }
    response {
        error_code 0           : integer
        desc 1                 : string
        fishcoin 2             : integer 
        exp 3                  : integer 
        gold 4                 : integer 
        diamond 5              : integer 
        props 6                : *prop 
        fishcoin_intergrowth 7 : integer 
        exp_intergrowth 8      : integer 
        gold_intergrowth 9     : integer 
        diamond_intergrowth 10 : integer 
        props_intergrowth 11   : *prop 
    }
}

fp_get_bankruptcy_reward 2025 { 
    request {
    }
    response {
        error_code 0: integer 
        desc 1 : string
        reward 2 : fp_reward  
        guid 3 : integer 
    }
}

fp_get_friend_list 2026 { 
    request {
    }
    response {
        error_code 0 : integer 
        desc 1 : string 
    }
}

fp_enter_friend_fishpond 2027 { 
    request {
        uid 0 : string 
        source 1 : integer 
        openid 2 : string 
    }
    response {
        error_code 0         : integer
        desc 1               : string
        friend 2             : fp_friend_info  
        total_recv_upvote 3  : integer 
        recent_recv_upvote 4 : integer 
        scene_id 5           : integer 
    }
}

fp_get_friend_pool_fish 2028 {
    request {
        uid 0: string 
        pool_id 1: integer 
    }
    response {
        error_code 0 : integer
        desc 1       : string 
    }
}

fp_leave_friend_fishpond 2029 { 
    request {
    }
    response {
        error_code 0: integer   
        desc 1 : string 
    }
}

fp_select_synthesis_temperature_start 2030 { 
    request {
    	id 0 : integer 
    }
    response {
        error_code 0: integer   
        id 1 : integer   
        speed 2 : integer 
    }
}

fp_start_synthesis 2031 { 
    request {
    	id 0 : integer 
    	period 1 : integer 
    }
    response {
        error_code 0: integer   
        id 1 : integer   
        start_time 2 : integer 
        cd 3 : integer 
        temperature 4 : integer 
        cost_props 5 : *fpsynthesisprop
        costs 6: string  
    }
}

fp_synthesis_prop 2032 { 
    request {
    	id 0 : integer 
    }

    response {
        error_code 0: integer   
        id 1 : integer 
        gain_prop 2 : fpsynthesisprop
    }
}

fp_synthesis_levelup 2033 { 
    request {
    	type 0 : integer 
    }

    response {
        error_code 0: integer   
        type 1 : integer 
        level 2 : integer 
        costs 3 : string 
    }
}

fp_feed_friend_fish 2034 {
    request {
        guid 0: integer
    }
    response {
        error_code 0: integer 
        desc 1 : string
        fish 2 : pool_fish 
        prop 3 : prop 
        reward 4 : fp_reward
    }
}

fp_get_user_stamina 2035 {
    request {
    }
    response {
        error_code 0 : integer
        desc 1 : string
        stamina 2 : integer 
        stamina_upper_bound 3: integer 
        remain_time 4 : integer 
    }
}

fp_heal_friend_fish 2036 { 
    request {
        guid 0 : integer 
    }
    response {  
        error_code 0 : integer 
        desc 1 : string
        fish 2 : pool_fish 
        prop 3 : prop 
        reward 4 : fp_reward 
    }
}

fp_feed_friendfish_one_key 2037 { 
    request {
        auto_buy 0 : boolean
        pool_id 1: integer
    }
    response {
        error_code 0 : integer 
        desc 1 : string
        costs 2: string 
        props 3 : *prop 
        guids 4: *integer 
        reward 5 : *fp_reward 
        require_props 6 : *integer 
    }
}

fp_heal_friendfish_one_key 2038 { 
    request {
    	auto_buy 0 : boolean
        pool_id 1 : integer
    }
    response {
        error_code 0: integer
        desc 1 : string
        costs 2 : string 
        prop 3: prop 
        guids 4: *integer 
        reward 5 : *fp_reward 
    }
}

fp_feed_fish_one_key_ex 2039 { 
    request {
    	auto_buy 0 : boolean 
    }
    response {
        error_code 0: integer
        desc 1 : string
        costs 2 : string 
        props 3: *prop 
        guids 4: *integer 
        require_props 5 : *integer 
    }
}

fp_get_friend_action_record 2040 { 
    request {
        from 0 : integer 
        to 1 : integer 
    }
    response {
        error_code 0 : integer
        desc 1 : string
    }
}

fp_get_friend_action_redponit 2041 { 
    request {}
    response {
        error_code 0 : integer
        desc 1 : string
        has_redpoint 2 : integer 
    }
}

fp_pick_friend_good 2042 {
    request {
        guid 0 : integer
    }
    response {
        error_code 0: integer 
        desc 1 : string 
        fish 2 : pool_fish 
        reward 3: fp_reward 
    }
}

fp_pick_friend_good_one_key 2043 { 
    request {
        pool_id 0 : integer
    }
    response {
        error_code 0 : integer 
        desc 1 : string
        guids 2: *integer 
        reward 3 : fp_reward 
    }    
}

fp_get_picked_fishes 2044 { 
    request {}
    response {
        error_code 0 : integer
        err_msg 1 : string
        guids 2 : *integer 
    }
}

fp_get_home_tips 2045 { 
    request {}
    response {
        error_code 0 : integer 
        err_msg 1 : string
        has_pick 2 : integer 
        has_feed 3 : integer 
        has_heal 4 : integer 
        has_gain 5 : integer 
    }
} 

fp_get_gs_rank 2046 {
	request {
	}
	response {
		error_code 0 : integer			
        err_msg 1 : string				
        rank 2 : integer 
        score 3 : integer 
		left_time 4 : integer			
	}
}

fp_get_recommand_fishpond 2047 { 
    request {
        openids 0 : *string 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        infos 2: *fp_friend_info 
    }
}

fp_use_prop 2048 { 
    request {
        id 0 : integer 
        quantity 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        prop_cost 2 : prop 
        
        
        exp 3 : integer 
        stamina 4 : integer 
    }
}

fp_create_ornamental 2049 {  
	request {
		prop_id 0 : integer  
		count 1 : integer 
		pool_id 2 : integer 
        content 3 : string 
		}

	response {
		error_code 0 : integer 
		ornamentals 1 : *fpornamental  
	}
}

fp_set_ornamental 2050 { 
	request {
		transfroms 0 : *fpornamentaltransform
	}

	response {
		error_code 0 : integer 
		guid 1 : integer
	}
}

fp_recycle_ornamental 2051 {  
	request {
		guid 0 : integer 
		ornamental_id 1: integer 
	}

	response {
		error_code 0 : integer 
		guid 1 : integer
		ornamental_id 2: integer 
	}
}

fp_get_pool_ornamentals 2052 { 
	request {
		pool_id 1 : integer 
	}

	response {
		error_code 0 : integer 
	}
}

fp_get_pool_ornamental 2053 { 
	request {
		guid 0 : integer 
	}

	response {
		error_code 0 : integer 
		ornamental 1 : fpornamental
	}
}

fp_get_friend_pool_ornamentals 2054 { 
	request {
        uid 0: string 
		pool_id 1 : integer 
	}
	response {
		error_code 0 : integer 
	}
}

fp_pick_good_one_key2 2055 { 
    request {
        pool_id 0 : integer 
    }
    response {
        error_code 0         : integer
        desc       1         : string
        reward     2         : *fp_reward 
        intergrowth_reward 3 : *fp_reward 
    }
}

fp_sell_ornamental 2056 { 
    request {
    	guid 0 : integer 
    }
    response {
        error_code 0: integer
        guid 1 : integer
        gains 2 : string  
    }
}

fp_pick_friend_good_one_key2 2057 { 
    request {
        pool_id 0 : integer 
    }
    response {
        error_code 0 : integer 
        desc 1 : string
        reward 2 : *fp_reward 
    }    
}

fp_get_fishcard_map 2058 { 
    request {
        openid 0 : string
    }
    response {
        error_code 0 : integer
        err_msg 1: string
    }
}

fp_take_fishcard_map_reward 2059 { 
    request {
        reward_id 0 : integer 
    }
    response {
        error_code 0 : integer 
        error_msg 1 : string
        reward_id 2 : integer 
        reward 3 : fp_reward
    }
}

fp_get_gold_rank 2060 {					
	request {
	}
	response {
		error_code 0 : integer			
        err_msg 1 : string				
        rank 2 : integer				
        score 3 : integer				
		left_time 4 : integer			
	}
}

fp_get_upvote_rank 2061 {				
	request {
	}
	response {
		error_code 0 : integer			
        err_msg 1 : string				
        rank 2 : integer				
        score 3 : integer				
		left_time 4 : integer			
	}
}

fp_get_upvote_info 2062 { 
    request {
    }
    response {
        error_code 0 : integer 
        err_msg 1 : string
        upvoted_uids 2 : *string 
    }
}

fp_upvote_user 2063 { 
    request {
        uid 0 : string 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string 
        uid 2 : string 
    }
}

fp_get_rank_score 2064 { 
    request {
        rank_type 0 : integer 
    }
    response {
        error_code 0 : integer 
        err_msg 1 : string
        rank_type 2 : integer 
        score 3 : integer 
        rank 4 : integer 
    }
}

fp_get_intergrowth_reward_info 2065 { 
    request {}
    response {
        error_code 0 : integer
        err_msg 1 : string
        info 2 : *fp_intergrowth_reward_info
    }
}

fp_take_intergrowth_reward 2066 { 
    request {
        id 0 : integer 
    }
    response {
        error_code 0 : integer 
        err_msg 1 : string
        id 2 : integer 
        reward 3 : fp_reward
    }
}

fp_buy_scene 2067 {
    request {
        prop_id 0 : integer 
        price_type 1 : string 
    }
    response {
        error_code 0 : integer
        err_msg 1: string
        scene 2 : fp_scene 
        price_type 3: string
        prop_id 4 : integer 
    }
}

fp_change_scene 2068 {
    request {
        scene_id 0 : integer
    }
    response {
        error_code 0 : integer
        error_msg 1 : string
        scene 2 : fp_scene
    }
}

fp_check_scene_expire 2069 {
    request {
        scene_id 0: integer 
    }
    response {
        error_code 0 : integer
        error_msg 1 : string
        scene 2 : fp_scene
    }
}

fp_get_scenes 2070 {
    request {
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        scenes 2 : *fp_scene
    }
}

fp_use_scene_prop 2071 {
    request {
        prop_id 0 : integer 
        prop_quantity 1 : integer 
    }
    response {
        error_code 0    : integer
        err_msg 1       : string
        scene 2         : fp_scene
        prop_id 3       : integer
        prop_quantity 4 : integer
    }
}

fp_modify_sign_board_content 2072 {  
    request {
        guid 0 : integer 
        content 1 : string 
        price_type 2: string  
    }
	response {
		error_code 0 : integer 
        err_msg 1 : string
		guid 2 : integer
        content 3 : string 
	}
}

fp_enter_official_fishpond 2073 { 
    request {}
    response {
        error_code 0 : integer
        err_msg 1    : string
        friend 2     : fp_friend_info  
        scene_id 3   : integer 
    }
}

fp_leave_official_fishpond 2074 { 
    request {}
}

fp_buy_pet 2075 { 
    request {
        id 0 : integer 
        pool_id 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        pet 2 : fp_pet_info
    }
}

fp_get_pet_info 2076 { 
    request {
        uid 0 : string
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        uid 2 : string
        pets 3 : *fp_pet_info
    }
}

fp_update_pet 2077 { 
    request {
        id 0 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        pet 2 : fp_pet_info
    }
}

fp_change_pet_pool 2078 { 
    request {
        id 0 : integer  
        pool_id 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        pet 2 : fp_pet_info
    }
}

fp_feed_pet 2079 { 
    request {
        id 0 : integer 
        food 1: prop
    }
    response {
        error_code 0 : integer 
        err_msg 1 : string
        pet 2 : fp_pet_info
        food 3 : prop
    }
}

fp_use_pet_prop 2080 { 
    request {
        id 0 : integer 
        pool_id 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        pet 2 : fp_pet_info
    }
}

fp_get_friend_pet_info 2081 { 
    request {
        uid 0 : string 
        pool_id 1 : integer 
    }
    response {
        error_code 0 : integer 
        err_msg 1 : string
        uid 2 : integer 
        pets 3 : *fp_pet_info
    }
}

fp_get_pet_retake_hint 2082 { 
    request {}
    response {
        error_code 0 : integer
        err_msg 1    : string
        pet_id 2     : integer 
        pet_retake 3 : fp_reward 
    }
}

fp_take_pet_retake_reward 2083 { 
    request {}
    response {
        error_code 0 : integer
        err_msg 1    : string
        pet_retake 2 : fp_reward
    }
}

fp_update_pet_level 2084 { 
    request {
        pet_id 0 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 :string
        pet 2 : fp_pet_info
        fishcoin 3 : integer
        diamond 4 : integer
    }
}

fp_use_pet_exp_prop 2085 { 
    request {
        pet_id 0 : integer
        prop 1 : prop 
    }
    response {
        error_code 0 : integer
        err_msg 1    : string
        pet 2        : fp_pet_info
        prop 3       : prop
    }
}

fp_get_seagod_order_info 2086 { 
    request {
        uid 0 : string
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        cabinets 2 : *fp_order_cabinet
        reward_id 3: integer 
        shiptime 4 : integer 
        starttime 5 : integer 
    }
}

fp_take_seagod_cabinet_reward 2087 { 
    request {
        cabinet_id 0 : integer 
        updatetime 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        cabinet_id 2: integer 
        reward 3 : fp_reward  
    }
}

fp_take_seagod_deal_reward 2088 { 
    request {
        shiptime 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        reward 2 : fp_reward
    }
}

fp_get_friend_seagod_order_info 2089 { 
    request {
        uid 0 : string
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        cabinets 2 : *fp_order_cabinet
        reward_id 3: integer 
        shiptime 4 : integer 
        starttime 5 : integer 
    }
}

fp_take_friend_seagod_cabinet_reward 2090 { 
    request {
        cabinet_id 0 : integer 
        updatetime 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1    : string
        cabinet_id 2 : integer 
        reward 3     : fp_reward  
        stamina 4    : integer 
    }
}

fp_refresh_seagod_order 2091 { 
    request { }
    response {
        error_code 0 : integer
        err_msg 1    : string
        cabinets 2   : *fp_order_cabinet
        reward_id 3  : integer 
        shiptime 4   : integer 
        starttime 5  : integer 
        cost 6       : fp_reward 
    }
}

fp_get_seagod_order_refresh_info 2092 { 
    request {}
    response {
        error_code 0 : integer  
        err_msg 1 : string
        refresh_cnt 2 : integer 
        last_refresh_time 3 : integer 
    }
}

fp_update_pet_name 2093 { 
    request {
        pet_id 0 : integer
        newname 1 : string
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        pet 2 : fp_pet_info
    }
}

fp_check_fast_hungry 2094 { 
    request {
        onekey 0 : integer 
        guid 1 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1    : string
        cost 2       : integer 
        discount 3   : integer 
        guid 4       : integer 
        orderid 5    : integer 
    }
}

fp_pay_fast_hungry 2095 { 
    request {
        orderid 0 : integer 
    }
    response {
        error_code 0 : integer
        err_msg 1    : string
        cost 2       : integer 
    }
}

fp_get_user_dirt_info 2096 { 
    request {
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        dirts 2 : *fp_dirt_info
    }
}

fp_get_friend_dirt_info 2097 { 
    request {
        friend_uid 0 : string 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        uid 2 : string 
        dirts 3 : *fp_dirt_info
    }
}

fp_clean_dirt 2098 { 
    request {
        auto_charge 0 : boolean 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        reward 2 : fp_reward 
        cost 3 : fp_reward 
        pet_cost 4 : *prop
        pet_gain 5 : *fp_reward 
    }
}

fp_clean_friend_dirt 2099 { 
    request {
        auto_charge 0 : boolean 
    }
    response {
        error_code 0 : integer
        err_msg 1 : string
        reward 2 : fp_reward 
        cost 3 : fp_reward 
        stamina 4 : integer 
    }
}

fp_select_synthesis_temperature_start_again 2100{ 
    request {
    	id 0 : integer 
    }
    response {
        error_code 0: integer   
        id 1 : integer   
        speed 2 : integer 
    }
}

fp_adjust_synthesis 2101{ 
    request {
    	id 0 : integer 
    	period 1 : integer 
    }
    response {
        error_code 0: integer   
        id 1 : integer   
        start_time 2 : integer 
        cd 3 : integer 
        temperature 4 : integer 
        cost 5: integer 
    }
}

fp_onekey_finish_synthesis 2102 {
    request {
        id 0 : integer 
        check 1 : boolean 
        orderid 2 : integer 
   } 
    response {
        error_code 0 : integer   
        id 1         : integer 
        cost 2       : integer 
        check 3      : boolean 
        orderid 4    : integer 
        gain_prop 5  : fpsynthesisprop
    }
}

get_mail_count 2103 {					
	request {
	}
	response {
		sys_mail_count 0 : integer		
	}
}


";
}
