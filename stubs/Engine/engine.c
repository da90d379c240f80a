/* Stand-in for the native chess engine that Engine.cs calls through DllImport("__Internal"). */

/*
 * Build: gcc -shared -fPIC -O2 -o <outdir>/libEngine.so stubs/Engine/engine.c -lpthread
 *
 * init() starts the engine thread; xamarin_init() hands it the app's callbacks. Each
 * xamarin_thread_wakeup() makes the thread take every waiting command (CommandIsWaiting,
 * GetCommand) and run them in order:
 *   position <FEN>  set the position
 *   go              analyse it: AddHintMove(move, score, depth, key) for the best lines at
 *                   each depth 1..3
 *   go infinite     the same to depth 4
 *   ponder          search it to depth 3 and answer DoMove(move, score, key) with the best move,
 *                   or DoMove(0, score, key) when the side to move has no legal move
 *   multipv N       lines reported per depth (default 2)
 *   stop            nothing to stop: every search has ended before the next command is read
 * key is the number of the search request (go, go infinite, ponder), counted from 1. Scores are
 * centipawns for the side to move; mate is +-(30000 - plies). Moves use the app's encoding:
 * destination square (a1 = 0 ... h8 = 63) in bits 0-5, origin in bits 6-11, promotion piece
 * type / 2 in bits 12-14, capture flags in bits 16-18 (lower-valued, higher-or-equal-valued,
 * non-pawn captured piece).
 */

#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { NONE = 0, WHITE = 0, BLACK = 1, PAWN = 2, KNIGHT = 4, BISHOP = 6, ROOK = 8, QUEEN = 10, KING = 12, TYPE = 14 };
enum { WK = 1, WQ = 2, BK = 4, BQ = 8 };

#define LOW_CAPTURE (1 << 16)
#define HIGH_CAPTURE (1 << 17)
#define NON_PAWN_CAPTURE (1 << 18)
#define TO(m) ((m) & 63)
#define FROM(m) (((m) >> 6) & 63)
#define PROMOTION(m) (((m) >> 11) & TYPE)
#define INF 32000
#define MATE 30000
#define MAX_MOVES 256
#define NODE_LIMIT 3000000L

typedef void (*log_fn)(const char *message);
typedef int (*command_is_waiting_fn)(void);
typedef char *(*get_command_fn)(void);
typedef void (*do_move_fn)(int move, int score, int key);
typedef void (*add_hint_move_fn)(int move, int score, int depth, int key);

typedef struct {
	int board[64];
	int side, castling, ep, halfmove, fullmove;
} Position;

static const int knight_files[8] = { 1, 2, 2, 1, -1, -2, -2, -1 };
static const int knight_ranks[8] = { 2, 1, -1, -2, -2, -1, 1, 2 };
/* even indices: straight directions, odd: diagonal */
static const int dir_files[8] = { 1, 1, 0, -1, -1, -1, 0, 1 };
static const int dir_ranks[8] = { 0, 1, 1, 1, 0, -1, -1, -1 };
static const int values[7] = { 0, 100, 320, 330, 500, 900, 20000 };
static const char letters[] = "..PpNnBbRrQqKk";

static log_fn log_function;
static command_is_waiting_fn command_is_waiting;
static get_command_fn get_command;
static do_move_fn do_move;
static add_hint_move_fn add_hint_move;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wakeup = PTHREAD_COND_INITIALIZER;
static int woken;
static int started;

static Position current;
static int lines = 2;
static int request_key;
static long nodes;
static int aborted;

static void debug_log(const char *format, const char *text)
{
	char message[512];
	if (!log_function)
		return;
	snprintf(message, sizeof message, format, text);
	log_function(message);
}

static int step(int square, int files, int ranks)
{
	int file = (square & 7) + files, rank = (square >> 3) + ranks;
	if (file < 0 || file > 7 || rank < 0 || rank > 7)
		return -1;
	return rank * 8 + file;
}

static int value_of(int piece)
{
	return values[(piece & TYPE) >> 1];
}

static int set_fen(Position *p, const char *fen)
{
	int rank = 7, file = 0, kings[2] = { 0, 0 };
	char side = 0, castling[8] = "", ep[4] = "";
	const char *c = fen;

	memset(p, 0, sizeof *p);
	for (; *c && *c != ' '; c++) {
		if (*c == '/') {
			if (file != 8 || rank == 0)
				return 0;
			rank--;
			file = 0;
		} else if (*c >= '1' && *c <= '8') {
			file += *c - '0';
		} else {
			const char *l = strchr(letters + 2, *c);
			int piece;
			if (!l || file > 7)
				return 0;
			piece = (int)(l - letters);
			if ((piece & TYPE) == KING)
				kings[piece & 1]++;
			p->board[rank * 8 + file++] = piece;
		}
		if (file > 8)
			return 0;
	}
	if (rank != 0 || file != 8 || kings[0] != 1 || kings[1] != 1)
		return 0;
	p->halfmove = 0;
	p->fullmove = 1;
	if (sscanf(c, " %c %7s %3s %d %d", &side, castling, ep, &p->halfmove, &p->fullmove) < 3)
		return 0;
	if (side != 'w' && side != 'b')
		return 0;
	p->side = side == 'w' ? WHITE : BLACK;
	p->castling = (strchr(castling, 'K') ? WK : 0) | (strchr(castling, 'Q') ? WQ : 0)
		| (strchr(castling, 'k') ? BK : 0) | (strchr(castling, 'q') ? BQ : 0);
	if (p->board[4] != KING)
		p->castling &= ~(WK | WQ);
	if (p->board[7] != ROOK)
		p->castling &= ~WK;
	if (p->board[0] != ROOK)
		p->castling &= ~WQ;
	if (p->board[60] != (KING | BLACK))
		p->castling &= ~(BK | BQ);
	if (p->board[63] != (ROOK | BLACK))
		p->castling &= ~BK;
	if (p->board[56] != (ROOK | BLACK))
		p->castling &= ~BQ;
	p->ep = -1;
	if (ep[0] >= 'a' && ep[0] <= 'h' && ep[1] == (p->side == WHITE ? '6' : '3')) {
		int square = (ep[1] - '1') * 8 + ep[0] - 'a';
		if (p->board[square + (p->side == WHITE ? -8 : 8)] == (PAWN | (p->side ^ 1)))
			p->ep = square;
	}
	return 1;
}

static int attacked(const Position *p, int square, int by)
{
	int i, s;
	for (i = -1; i <= 1; i += 2) {
		s = step(square, i, by == WHITE ? -1 : 1);
		if (s >= 0 && p->board[s] == (PAWN | by))
			return 1;
	}
	for (i = 0; i < 8; i++) {
		s = step(square, knight_files[i], knight_ranks[i]);
		if (s >= 0 && p->board[s] == (KNIGHT | by))
			return 1;
		s = step(square, dir_files[i], dir_ranks[i]);
		if (s >= 0 && p->board[s] == (KING | by))
			return 1;
	}
	for (i = 0; i < 8; i++) {
		int slider = (i & 1) ? BISHOP : ROOK;
		for (s = step(square, dir_files[i], dir_ranks[i]); s >= 0; s = step(s, dir_files[i], dir_ranks[i])) {
			int piece = p->board[s];
			if (piece == NONE)
				continue;
			if ((piece & 1) == by && ((piece & TYPE) == slider || (piece & TYPE) == QUEEN))
				return 1;
			break;
		}
	}
	return 0;
}

static int king_square(const Position *p, int side)
{
	int s;
	for (s = 0; s < 64; s++)
		if (p->board[s] == (KING | side))
			return s;
	return -1;
}

static int in_check(const Position *p)
{
	return attacked(p, king_square(p, p->side), p->side ^ 1);
}

static void add(const Position *p, int *moves, int *n, int from, int to, int promotion)
{
	int mover = p->board[from], captured = p->board[to], move = to | from << 6 | promotion << 11;
	if (captured == NONE && to == p->ep && (mover & TYPE) == PAWN)
		captured = PAWN;
	if (captured != NONE) {
		move |= value_of(captured) < value_of(mover) ? LOW_CAPTURE : HIGH_CAPTURE;
		if ((captured & TYPE) != PAWN)
			move |= NON_PAWN_CAPTURE;
	}
	moves[(*n)++] = move;
}

static void add_pawn(const Position *p, int *moves, int *n, int from, int to)
{
	if ((to >> 3) == 0 || (to >> 3) == 7) {
		add(p, moves, n, from, to, QUEEN);
		add(p, moves, n, from, to, ROOK);
		add(p, moves, n, from, to, BISHOP);
		add(p, moves, n, from, to, KNIGHT);
	} else {
		add(p, moves, n, from, to, NONE);
	}
}

/* Pseudo-legal moves (captures only when captures_only); legality is checked after making them. */
static int generate(const Position *p, int *moves, int captures_only)
{
	int n = 0, from, i, side = p->side, forward = side == WHITE ? 1 : -1;
	for (from = 0; from < 64; from++) {
		int piece = p->board[from], type = piece & TYPE, to;
		if (piece == NONE || (piece & 1) != side)
			continue;
		if (type == PAWN) {
			to = step(from, 0, forward);
			if (to >= 0 && p->board[to] == NONE && (!captures_only || (to >> 3) == 0 || (to >> 3) == 7)) {
				add_pawn(p, moves, &n, from, to);
				if (!captures_only && (from >> 3) == (side == WHITE ? 1 : 6) && p->board[to + 8 * forward] == NONE)
					add(p, moves, &n, from, to + 8 * forward, NONE);
			}
			for (i = -1; i <= 1; i += 2) {
				to = step(from, i, forward);
				if (to >= 0 && ((p->board[to] != NONE && (p->board[to] & 1) != side) || to == p->ep))
					add_pawn(p, moves, &n, from, to);
			}
		} else if (type == KNIGHT || type == KING) {
			for (i = 0; i < 8; i++) {
				to = type == KNIGHT ? step(from, knight_files[i], knight_ranks[i]) : step(from, dir_files[i], dir_ranks[i]);
				if (to < 0 || (p->board[to] != NONE && (p->board[to] & 1) == side))
					continue;
				if (!captures_only || p->board[to] != NONE)
					add(p, moves, &n, from, to, NONE);
			}
			if (type == KING && !captures_only && from == (side == WHITE ? 4 : 60) && !attacked(p, from, side ^ 1)) {
				int ks = side == WHITE ? WK : BK, qs = side == WHITE ? WQ : BQ;
				if ((p->castling & ks) && p->board[from + 1] == NONE && p->board[from + 2] == NONE && !attacked(p, from + 1, side ^ 1))
					add(p, moves, &n, from, from + 2, NONE);
				if ((p->castling & qs) && p->board[from - 1] == NONE && p->board[from - 2] == NONE && p->board[from - 3] == NONE
					&& !attacked(p, from - 1, side ^ 1))
					add(p, moves, &n, from, from - 2, NONE);
			}
		} else {
			for (i = 0; i < 8; i++) {
				if ((type == ROOK && (i & 1)) || (type == BISHOP && !(i & 1)))
					continue;
				for (to = step(from, dir_files[i], dir_ranks[i]); to >= 0; to = step(to, dir_files[i], dir_ranks[i])) {
					if (p->board[to] != NONE) {
						if ((p->board[to] & 1) != side)
							add(p, moves, &n, from, to, NONE);
						break;
					}
					if (!captures_only)
						add(p, moves, &n, from, to, NONE);
				}
			}
		}
	}
	return n;
}

static int kept_castling(int square)
{
	switch (square) {
	case 0: return ~WQ;
	case 4: return ~(WK | WQ);
	case 7: return ~WK;
	case 56: return ~BQ;
	case 60: return ~(BK | BQ);
	case 63: return ~BK;
	default: return ~0;
	}
}

/* Plays a pseudo-legal move on a copy; returns 0 when it leaves the mover's king attacked. */
static int make(const Position *p, int move, Position *next)
{
	int from = FROM(move), to = TO(move), side = p->side, piece = p->board[from], type = piece & TYPE;
	*next = *p;
	if (type == PAWN && to == p->ep)
		next->board[to - 8 * (side == WHITE ? 1 : -1)] = NONE;
	next->board[from] = NONE;
	next->board[to] = PROMOTION(move) ? PROMOTION(move) | side : piece;
	if (type == KING && (to - from == 2 || from - to == 2)) {
		int rook_from = to > from ? from + 3 : from - 4, rook_to = to > from ? from + 1 : from - 1;
		next->board[rook_to] = next->board[rook_from];
		next->board[rook_from] = NONE;
	}
	next->castling &= kept_castling(from) & kept_castling(to);
	next->ep = type == PAWN && (to - from == 16 || from - to == 16) ? (from + to) / 2 : -1;
	next->halfmove = type == PAWN || p->board[to] != NONE ? 0 : p->halfmove + 1;
	if (side == BLACK)
		next->fullmove++;
	next->side = side ^ 1;
	return !attacked(next, king_square(next, side), side ^ 1);
}

static int legal_moves(const Position *p, int *moves)
{
	int all[MAX_MOVES], n = generate(p, all, 0), i, count = 0;
	Position next;
	for (i = 0; i < n; i++)
		if (make(p, all[i], &next))
			moves[count++] = all[i];
	return count;
}

/* Material and a small bonus for central, advanced pieces, for the side to move. */
static int evaluate(const Position *p)
{
	int s, score = 0;
	for (s = 0; s < 64; s++) {
		int piece = p->board[s], type = piece & TYPE, file = s & 7, rank = s >> 3, bonus;
		if (piece == NONE)
			continue;
		bonus = type == KING ? 0 : 6 - abs(2 * file - 7) / 2 - abs(2 * rank - 7) / 2;
		if (type == PAWN)
			bonus = ((piece & 1) == WHITE ? rank - 1 : 6 - rank) * (5 - abs(2 * file - 7) / 2);
		score += ((piece & 1) == p->side ? 1 : -1) * (value_of(piece) + bonus);
	}
	return score;
}

/* Captures and promotions first, most valuable victim and least valuable attacker first. */
static void order(const Position *p, int *moves, int n)
{
	int keys[MAX_MOVES], i, j;
	for (i = 0; i < n; i++) {
		int victim = p->board[TO(moves[i])];
		keys[i] = (victim ? 10 * value_of(victim) - value_of(p->board[FROM(moves[i])]) / 10 + 10000 : 0)
			+ (PROMOTION(moves[i]) ? 9000 + value_of(PROMOTION(moves[i])) : 0);
	}
	for (i = 1; i < n; i++) {
		int key = keys[i], move = moves[i];
		for (j = i; j > 0 && keys[j - 1] < key; j--) {
			keys[j] = keys[j - 1];
			moves[j] = moves[j - 1];
		}
		keys[j] = key;
		moves[j] = move;
	}
}

static int quiescence(const Position *p, int alpha, int beta)
{
	int moves[MAX_MOVES], n, i, score;
	Position next;
	if (++nodes > NODE_LIMIT)
		aborted = 1;
	if (aborted)
		return 0;
	score = evaluate(p);
	if (score >= beta)
		return score;
	if (score > alpha)
		alpha = score;
	n = generate(p, moves, 1);
	order(p, moves, n);
	for (i = 0; i < n; i++) {
		if (!make(p, moves[i], &next))
			continue;
		score = -quiescence(&next, -beta, -alpha);
		if (score >= beta)
			return score;
		if (score > alpha)
			alpha = score;
	}
	return alpha;
}

static int search(const Position *p, int depth, int alpha, int beta, int ply)
{
	int moves[MAX_MOVES], n, i, score, legal = 0, best = -INF;
	Position next;
	if (depth <= 0)
		return quiescence(p, alpha, beta);
	if (++nodes > NODE_LIMIT)
		aborted = 1;
	if (aborted)
		return 0;
	n = generate(p, moves, 0);
	order(p, moves, n);
	for (i = 0; i < n; i++) {
		if (!make(p, moves[i], &next))
			continue;
		legal++;
		score = -search(&next, depth - 1, -beta, -alpha, ply + 1);
		if (score > best)
			best = score;
		if (score > alpha)
			alpha = score;
		if (alpha >= beta)
			break;
	}
	if (!legal)
		return in_check(p) ? -MATE + ply : 0;
	return best;
}

/*
 * Scores the root moves to the given depth and sorts them best first. Only the first `wanted`
 * scores are exact; the others are upper bounds below them.
 */
static int search_root(const Position *p, int *moves, int *scores, int n, int depth, int wanted)
{
	int i, j, exact = 0;
	Position next;
	for (i = 0; i < n; i++) {
		int alpha = exact >= wanted ? scores[wanted - 1] : -INF, move = moves[i], score;
		make(p, move, &next);
		score = -search(&next, depth - 1, -INF, -alpha, 1);
		if (aborted)
			return 0;
		for (j = i; j > 0 && scores[j - 1] < score; j--) {
			moves[j] = moves[j - 1];
			scores[j] = scores[j - 1];
		}
		moves[j] = move;
		scores[j] = score;
		if (score > alpha)
			exact++;
	}
	return 1;
}

/* Iterative deepening; reports hint lines after each depth when hints is set. */
static int think(int max_depth, int hints, int key, int *best_move, int *best_score)
{
	int moves[MAX_MOVES], scores[MAX_MOVES], n = legal_moves(&current, moves), depth, i;
	*best_move = 0;
	*best_score = in_check(&current) ? -MATE : 0;
	if (n == 0)
		return 0;
	nodes = 0;
	aborted = 0;
	order(&current, moves, n);
	for (depth = 1; depth <= max_depth; depth++) {
		if (!search_root(&current, moves, scores, n, depth, lines < n ? lines : n))
			break;
		*best_move = moves[0];
		*best_score = scores[0];
		for (i = 0; hints && add_hint_move && i < lines && i < n; i++)
			add_hint_move(moves[i], scores[i], depth, key);
	}
	return 1;
}

static void run_command(const char *command)
{
	int move, score;
	debug_log("engine: %s", command);
	if (strncmp(command, "position ", 9) == 0) {
		Position p;
		if (set_fen(&p, command + 9))
			current = p;
		else
			debug_log("engine: bad FEN %s", command + 9);
	} else if (strcmp(command, "go") == 0) {
		think(3, 1, ++request_key, &move, &score);
	} else if (strcmp(command, "go infinite") == 0) {
		think(4, 1, ++request_key, &move, &score);
	} else if (strcmp(command, "ponder") == 0) {
		int key = ++request_key;
		think(3, 0, key, &move, &score);
		if (do_move)
			do_move(move, score, key);
	} else if (strncmp(command, "multipv ", 8) == 0) {
		int n = atoi(command + 8);
		lines = n < 1 ? 1 : n > MAX_MOVES ? MAX_MOVES : n;
	} else if (strcmp(command, "stop") != 0) {
		debug_log("engine: unknown command %s", command);
	}
}

static void *engine_thread(void *unused)
{
	(void)unused;
	for (;;) {
		command_is_waiting_fn waiting;
		get_command_fn get;
		pthread_mutex_lock(&lock);
		while (!woken)
			pthread_cond_wait(&wakeup, &lock);
		woken = 0;
		waiting = command_is_waiting;
		get = get_command;
		pthread_mutex_unlock(&lock);
		while (waiting && get && waiting()) {
			char *command = get();
			if (!command)
				break;
			run_command(command);
			free(command);
		}
	}
	return NULL;
}

void set_debug_log_function(log_fn function)
{
	log_function = function;
}

void init(void)
{
	pthread_t thread;
	pthread_mutex_lock(&lock);
	if (!started) {
		set_fen(&current, "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1");
		if (pthread_create(&thread, NULL, engine_thread, NULL) == 0) {
			pthread_detach(thread);
			started = 1;
		}
	}
	pthread_mutex_unlock(&lock);
}

void xamarin_init(command_is_waiting_fn waiting, get_command_fn command, do_move_fn move, add_hint_move_fn hint)
{
	pthread_mutex_lock(&lock);
	command_is_waiting = waiting;
	get_command = command;
	do_move = move;
	add_hint_move = hint;
	pthread_mutex_unlock(&lock);
}

void xamarin_thread_wakeup(void)
{
	pthread_mutex_lock(&lock);
	woken = 1;
	pthread_cond_signal(&wakeup);
	pthread_mutex_unlock(&lock);
}
